/*
 * Connects a brake-assistant device on the main vehicle to a BrakeAssistantHandler. Once the
 * vehicle service is ready, either at once or through OnServiceReady, it subscribes to the
 * device's status and mode events. It then pushes the current status and mode so the image is
 * correct before the first event. The display overrides do nothing while the status is DISABLED,
 * so a lamp test cannot show a disabled assistant. Close removes the handlers.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_BrakeAssistantHandler : GenericPanelHandler
    {
        private HDES_BrakeAssistant _descriptor;

        private IBrakeAssistantDevice _brakeAssistantDevice;
        private BrakeAssistantHandler _brakeAssistantHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BrakeAssistant) descriptor;
            _descriptor.BrakeAssistant.enabled = false;
            _brakeAssistantHandler = new BrakeAssistantHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);

            if (vehicleService.IsServiceReady)
            {
                SubscribeToBrakeAssistantDevice();
            }
            else
            {
                vehicleService.OnServiceReady += OnVehicleServiceReady;
            }
        }

        protected override void InitDict()
        {
            // base.InitDict is not called, so this is the only mapping.
            AddSprite(DataBusKey.BrakeAssistantStatus, _descriptor.BrakeAssistant);
        }

        protected override void DisplayIndicators(bool state)
        {
            if (_brakeAssistantHandler.Status == BrakeAssistantDevice.Status.DISABLED) return;
            SetActive(_descriptor.BrakeAssistant, state);
        }

        protected override void ForceDisplayIndicators(bool state)
        { 
            if (_brakeAssistantHandler.Status == BrakeAssistantDevice.Status.DISABLED) return;
            base.ForceDisplayIndicators(state);
        }

        protected override void Close()
        {
            base.Close();
            vehicleService.OnServiceReady -= OnVehicleServiceReady;
            if (_brakeAssistantDevice.IsNotNull())
            {
                _brakeAssistantDevice.OnBrakeAssitantStatus -= _brakeAssistantHandler.OnBrakeAssitantStatus;
                _brakeAssistantDevice.OnBrakeAssitantMode -= _brakeAssistantHandler.OnBrakeAssitantMode;
            }
        }
        
        private void OnVehicleServiceReady(IService service)
        {
            // A one-shot subscription, removed before the device lookup.
            vehicleService.OnServiceReady -= OnVehicleServiceReady;
            SubscribeToBrakeAssistantDevice();
        }

        private void SubscribeToBrakeAssistantDevice()
        {
            // Set even when no device is found, since the return comes afterwards.
            Initialized = true;
            _brakeAssistantDevice = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBrakeAssistantDevice>();
            if (_brakeAssistantDevice == null) return;
            _brakeAssistantDevice.OnBrakeAssitantStatus += _brakeAssistantHandler.OnBrakeAssitantStatus;
            // Status is applied before mode. ENABLED first applies the mode the handler had
            // stored, and the device's current mode follows immediately.
            _brakeAssistantHandler.OnBrakeAssitantStatus(_brakeAssistantDevice.CurrentState);
            _brakeAssistantDevice.OnBrakeAssitantMode += _brakeAssistantHandler.OnBrakeAssitantMode;
            _brakeAssistantHandler.OnBrakeAssitantMode(_brakeAssistantDevice.CurrentMode);
        }
    }
}
