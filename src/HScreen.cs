using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// The HUD's start, which the engine calls: Awake makes the services, Start sets each panel of
    /// Components going with the descriptor on its GameObject, and OnDestroy closes them.
    /// </summary>
    public class HScreen : MonoBehaviour, IHScreen
    {
        /// <summary>
        /// Filled by the scene.
        /// </summary>
        public List<AbstractHComponent> Components = new List<AbstractHComponent>();

        public IDataBusService DataBus { get; private set; }
        public ITelemetryService Telemetry { get; private set; }
        public ICoroutineService CoroutineService { get; private set; }
        public VehicleService VehicleService { get; private set; }
        public IDriverTargetService DriverTargetService { get; private set; }
        public UserVehicleHelper UserVehicleHelper { get; private set; }

        private void Awake()
        {
            DataBus = new DataBusService();
            Telemetry = new TelemetryService();
            CoroutineService = gameObject.AddComponent<CoroutineService>();
            VehicleService = new VehicleService();
            DriverTargetService = new DriverTargetService();
            UserVehicleHelper = new UserVehicleHelper();
        }

        private void Start()
        {
            foreach (AbstractHComponent component in Components)
            {
                component.TakeServices(this);
                component.InitializeComponent(this, component.GetComponent<IHComponentDescriptor>());
                component.ShowComponent(null);
            }
        }

        private void OnDestroy()
        {
            foreach (AbstractHComponent component in Components)
            {
                component.CloseComponent();
            }
        }
    }
}
