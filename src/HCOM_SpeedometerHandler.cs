/*
 * Creates a SpeedometerHandler fed by the data bus and driver-target service after base setup,
 * installs it as dashboard handler, and leaves ShowComponent empty.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_SpeedometerHandler : HCOM_DashboardHandler
    {
        SpeedometerHandler _speedometerHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _speedometerHandler = new SpeedometerHandler((HDES_Speedometer)descriptor,userVehicleHelper);
            _dashboardHandler = _speedometerHandler;
            _speedometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
            
            Initialized = true;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }

}
