using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using VehicleDatabase;

namespace TellaDor.HUD
{
    /// <summary>
    /// Tachometer logic shared by the data bus and telemetry panels; it tags itself with the
    /// Tachometer target key.
    /// </summary>
    public class TachometerHandler : DashboardHandler
    {
        public TachometerHandler(HDES_Tachometer descriptor, UserVehicleHelper userVehicleHelper)
        {
            _dashboardDescriptor = descriptor;
            _userVehicleHelper = userVehicleHelper;
            _targetKey = DriverTargetService.TargetKey.Tachometer;
        }

        public override void GetSerializedSetting()
        {
            _dashboardSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.RpmSettings;
            base.GetSerializedSetting();
        }

        /// <summary>
        /// GAME mode reads the rpm from the data bus and every other mode from telemetry.
        /// </summary>
        protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
        {
            if (simMode == Mode.GAME)
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(DataBusKey.EngineRpm));
            else
                _needleHandler.RegisterNeedleInBounds(needle, () => _needleHandler.NeedleValueFor(TelemetryId.EngineRpm));
        }
    }
}
