using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of every panel: the screen's services, and the steps through which the screen sets the
    /// panel going, shows it and closes it.
    /// </summary>
    public abstract class AbstractHComponent : MonoBehaviour
    {
        protected IDataBusService databus;
        protected ICoroutineService coroutineService;
        protected VehicleService vehicleService;
        protected ITelemetryService _telemetryService;
        protected UserVehicleHelper userVehicleHelper;
        protected IDriverTargetService _driverTargetService;

        public bool Initialized { get; protected set; }

        /// <summary>
        /// The screen calls this before InitializeComponent too, since some panels hand a service
        /// on before their base initialization runs.
        /// </summary>
        public void TakeServices(IHScreen screen)
        {
            databus = screen.DataBus;
            coroutineService = screen.CoroutineService;
            vehicleService = screen.VehicleService;
            _telemetryService = screen.Telemetry;
            userVehicleHelper = screen.UserVehicleHelper;
            _driverTargetService = screen.DriverTargetService;
        }

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            TakeServices(screen);
        }

        public virtual void ShowComponent(object screenData)
        {
            enabled = true;
        }

        public void CloseComponent()
        {
            Close();
        }

        protected virtual void Close()
        {
            Initialized = false;
        }
    }
}
