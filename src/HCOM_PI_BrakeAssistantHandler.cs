/*
 * Polls telemetry every Update for brake-assistant status and mode as floats. When either value
 * changes, it casts both to the device enums and passes status, then mode, to a
 * BrakeAssistantHandler. Nothing changes unless both values can be read. Initialized is set after
 * base initialization, which lets Update run.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_BrakeAssistantHandler : GenericPanelHandlerPI
    {
        private HDES_BrakeAssistant _descriptor;
        private BrakeAssistantHandler _brakeAssistantHandler;

        /// <summary>
        /// Both start at 0, so a first reading of 0 and 0 counts as no change and is not forwarded.
        /// </summary>
        private float _status;
        private float _mode;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BrakeAssistant) descriptor;
            _descriptor.BrakeAssistant.enabled = false;
            _brakeAssistantHandler = new BrakeAssistantHandler(_descriptor, coroutineService);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.BrakeAssistantStatus, _descriptor.BrakeAssistant);
        }

        protected override void Update()
        {
            if (!Initialized) return;
            base.Update();
            float status, mode;
            if ( _telemetryService.TryGetValue(TelemetryId.BrakeAssistantStatus, out status) &&  _telemetryService.TryGetValue(TelemetryId.BrakeAssistantMode, out mode))
            {
                if (_status != status || _mode != mode)
                {
                    _status = status;
                    _mode = mode;
                    // Casting a float to an enum truncates toward zero, so 2.7 becomes 2. A value
                    // outside the enum's named members throws in the handler's switch.
                    UpdateHandler((BrakeAssistantDevice.Status)status, (BrakeAssistantDevice.Mode)mode);
                }
            }
        }

        /// <summary>
        /// Unlike the bus-based handler, this does not check for DISABLED status.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descriptor.BrakeAssistant, state);
        }

        private void UpdateHandler(BrakeAssistantDevice.Status state, BrakeAssistantDevice.Mode mode)
        {
            _brakeAssistantHandler.OnBrakeAssitantStatus(state);
            _brakeAssistantHandler.OnBrakeAssitantMode(mode);
        }
    }
}
