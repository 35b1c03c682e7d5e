/*
 * Speed-dial specialisation of DashboardHandler. It sets the Speedometer target key after either
 * base initialisation, reads speed settings from the user's vehicle, and drives its needles from
 * velocity.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class SpeedometerHandler : DashboardHandler
    {
        HDES_Speedometer _speedometerDescriptor;
        VehicleDynamics.SpeedSerializedSettings.Settings _speedSettings;

        public SpeedometerHandler (HDES_Speedometer descriptor, UserVehicleHelper userVehicleHelper)
        {
            // The same descriptor is kept under both fields, once typed for this class and once
            // for the base.
            _speedometerDescriptor = descriptor; 
            _dashboardDescriptor = _speedometerDescriptor;
            _userVehicleHelper = userVehicleHelper;
        }

        public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
        {
            base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        }
        
        public override void InitializeComponent(Services.Telemetry.ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            base.InitializeComponent(telemetryService, coroutineService);
            _targetKey = DriverTargetService.TargetKey.Speedometer;
        }

        public override void GetSerializedSetting()
        {
            _speedSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.SpeedSettings;
            _dashboardSettings = _speedSettings;
            base.GetSerializedSetting();
            
            //--Overwrite with preset vehicle--//
            if (_dashboardDescriptor._hasTarget && _dashboardSettings.ValueMax > 140)
            {
                // With a target, a vehicle maximum of 220 gives _valueMax 140, while a maximum of
                // 140 or less keeps whatever the base set.
                _valueMax = 140;
            }
        }

        protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
        {
            // GAME mode reads velocity from the bus, and any other mode reads it from telemetry.
            // The lambda is evaluated every frame, and the in-bounds variant moves the needle
            // without angle wrapping.
            if(simMode == Mode.GAME)
                _needleHandler.RegisterNeedleInBounds(needle,() => _needleHandler.NeedleValueFor(DataBusKey.Velocity));
            else
                _needleHandler.RegisterNeedleInBounds(needle,() => _needleHandler.NeedleValueFor(Services.Telemetry.TelemetryId.Velocity));
        }

    }
}
