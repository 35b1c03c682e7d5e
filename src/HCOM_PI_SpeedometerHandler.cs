/*
 * Creates a telemetry-fed SpeedometerHandler after base setup, installs it as the dashboard
 * handler, and leaves ShowComponent empty.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_SpeedometerHandler : HCOM_PI_DashboardHandler
    {
        SpeedometerHandler _speedometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _speedometerHandler = new SpeedometerHandler((HDES_Speedometer)descriptor, userVehicleHelper);
            _dashboardHandler = _speedometerHandler;
            _speedometerHandler.InitializeComponent(_telemetryService, coroutineService);
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
