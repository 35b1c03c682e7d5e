/*
 * Creates a telemetry-fed TachometerHandler after base setup, installs it as the dashboard
 * handler, and leaves ShowComponent empty.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_TachometerHandler : HCOM_PI_DashboardHandler
    {
        TachometerHandler _tachometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _tachometerHandler = new TachometerHandler((HDES_Tachometer) descriptor , userVehicleHelper);
            _dashboardHandler = _tachometerHandler;
            _tachometerHandler.InitializeComponent(_telemetryService, coroutineService);
            
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
