/*
 * Sets up a gauge's needles. Each InitializeComponent overload builds one NeedleHandler: the bus
 * overload runs in game mode, the telemetry overload in PI mode. RegisterNeedles then reads the
 * maximum through GetSerializedSetting and hands every descriptor needle to the subclass.
 * _dashboardDescriptor and _dashboardSettings must be set before either overload runs, and Close
 * needs one of them to have run first.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// Gauge logic shared by the speedometer and the tachometer: a needle handler on the bus or on
    /// telemetry, and each needle's maximum from the vehicle's settings.
    /// </summary>
    public abstract class DashboardHandler
    {
        private const float NeedleVelocity = 5f;

        protected AbstractHComponentDescriptor _dashboardDescriptor;
        protected UserVehicleHelper _userVehicleHelper;
        protected DriverTargetService.TargetKey _targetKey;
        protected VehicleDynamics.SpeedSerializedSettings.Settings _dashboardSettings;
        protected float _valueMax;
        protected NeedleHandler _needleHandler;

        public virtual void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            _needleHandler = new NeedleHandler(NeedleVelocity, dataBusService, coroutineService);
            RegisterNeedles(Mode.GAME);
        }

        public virtual void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            _needleHandler = new NeedleHandler(NeedleVelocity, telemetryService, coroutineService);
            RegisterNeedles(Mode.PI);
        }

        public virtual void GetSerializedSetting()
        {
            _valueMax = _dashboardSettings.ValueMax;
        }

        protected abstract void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode);

        public void Close()
        {
            _needleHandler.Close();
        }

        private void RegisterNeedles(Mode simMode)
        {
            GetSerializedSetting();
            foreach (AbstractHComponentDescriptor.Needle needle in _dashboardDescriptor.Needles)
            {
                // This overwrites whatever maximum the descriptor held, so every needle of the
                // gauge shares the settings' ValueMax.
                needle.MaxValue = _valueMax;
                OverwriteAndRegisterNeedle(needle, simMode);
            }
        }
    }
}
