/*
 * Creates a TachometerHandler fed by the data bus and driver-target service after base setup,
 * installs it as dashboard handler, and leaves ShowComponent empty.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_TachometerHandler : HCOM_DashboardHandler
    {
        TachometerHandler _tachometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _tachometerHandler = new TachometerHandler((HDES_Tachometer) descriptor , userVehicleHelper);
            _dashboardHandler = _tachometerHandler;
            _tachometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
            
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
