/*
 * Shows the same light sprites as the bus-driven panel, but polls a telemetry service each frame
 * instead of subscribing. Update reads every light channel, keeps the last value in a field, and
 * acts only when that value changes. Plain lamps go to the base ApplyOnPanel, while indicators,
 * warning and lights failure go to handlers here. The blinker and warning handlers feed the cached
 * left, right and warning states to a LightsHandler that runs the blink coroutines. The failure
 * lamp is shown only while the engine runs or KeyState is 0.
 */
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_LightsHandler : GenericPanelHandlerPI
    {
        HDES_TP_Lights _descLights;

        LightsHandler _lightsHandler;

        bool _isLightsFailure;

        /// <summary>
        /// These hold the last values seen from telemetry. A channel that is absent in a frame
        /// keeps its cached value, so nothing is reapplied for it.
        /// </summary>
        bool _positionLightsValue;
        bool _dipLightsValue;
        bool _highBeamLightsValue;
        bool _frontFogLightsValue;
        bool _rearFogLightsValue;
        bool _warningLightsValue;
        int _indicatorsLightsValue;
        /// <summary>
        /// Left and right states are decoded from the indicator code in OnBlinkerLights and reused
        /// by OnWarningLights.
        /// </summary>
        bool _leftBlinkerValue;
        bool _rightBlinkerValue;

        bool _lightsFailureValue;
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = (HDES_TP_Lights) descriptor;
            _lightsHandler = new LightsHandler(_descLights, coroutineService);
            
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            AddSprite(TelemetryId.PositionLights, _descLights.PositionLights);
            AddSprite(TelemetryId.DipLights, _descLights.BeamLights);
            AddSprite(TelemetryId.HighBeam, _descLights.FullBeamLights);
            
            if (_descLights.LeftBlinker != null)
            {
                // Telemetry has a single Indicators channel, so both blinker sprites are added
                // under that one id.
                AddSprite(TelemetryId.Indicators, _descLights.LeftBlinker );
            }

            if (_descLights.RightBlinker != null)
            {
                AddSprite(TelemetryId.Indicators, _descLights.RightBlinker );
            }

            if (_descLights.FrontFogLights != null)
            {
                AddSprite(TelemetryId.FrontFogLights, _descLights.FrontFogLights);
            }
            
            if (_descLights.RearFogLights != null)
            {
                AddSprite(TelemetryId.RearFogLights, _descLights.RearFogLights);
            }
            
            if (_descLights.Warning != null)
            {
                AddSprite(TelemetryId.WarningLights, _descLights.Warning);
            }
            
            if (_descLights.lightsFailure != null)
            {
                AddSprite(TelemetryId.LightsFailure, _descLights.lightsFailure);
            }
        }

        protected override void Update()
        {
            base.Update();
            float telemetryValue;
            if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out telemetryValue))
            {
                // Only exactly 1 counts as on: 1f gives true, while 0f or 0.5f gives false.
                bool value = telemetryValue == 1f;

                if (_positionLightsValue != value)
                {
                    _positionLightsValue = value;
                    ApplyOnPanel(TelemetryId.PositionLights);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.DipLights, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_dipLightsValue != value)
                {
                    _dipLightsValue = value;
                    ApplyOnPanel(TelemetryId.DipLights);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_highBeamLightsValue != value)
                {
                    _highBeamLightsValue = value;
                    ApplyOnPanel(TelemetryId.HighBeam);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.Indicators, out telemetryValue))
            {
                // The change test uses the value cast to int, which truncates (2.7 becomes 2).
                // OnBlinkerLights receives the raw float and compares it exactly.
                var value = (int)telemetryValue;

                if (_indicatorsLightsValue != value)
                {
                    _indicatorsLightsValue = value;
                    OnBlinkerLights(TelemetryId.Indicators, telemetryValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.FrontFogLights, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_frontFogLightsValue != value)
                {
                    _frontFogLightsValue = value;
                    ApplyOnPanel(TelemetryId.FrontFogLights);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.RearFogLights, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_rearFogLightsValue != value)
                {
                    _rearFogLightsValue = value;
                    ApplyOnPanel(TelemetryId.RearFogLights);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.WarningLights, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_warningLightsValue != value)
                {
                    // The field is updated before the call because OnWarningLights and
                    // CheckBlinkers read _warningLightsValue, not the value that is passed in.
                    _warningLightsValue = value;
                    OnWarningLights(TelemetryId.WarningLights, telemetryValue);
                }
            }
            if (_telemetryService.TryGetValue(TelemetryId.LightsFailure, out telemetryValue))
            {
                bool value = telemetryValue == 1f;

                if (_lightsFailureValue != value)
                {
                    _lightsFailureValue = value;
                    // While the lamp is held off, this runs every frame that the channel reads 1,
                    // because OnLightsFailure resets the cache. The first frame after the engine
                    // starts shows the failure.
                    OnLightsFailure(TelemetryId.LightsFailure, _lightsFailureValue);
                }
            }
        }

        void OnLightsFailure(TelemetryId id, bool value)
        {
            // The test reduces to the engine running or KeyState being 0. In that case the value
            // is stored and the lamp is set to match it.
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                _isLightsFailure = value;
                SetActive(_descLights.lightsFailure, _isLightsFailure);
            }
            else
            {
                // Not taken while the lamp is held off, so Update offers the value again.
                _lightsFailureValue = false;
                SetActive(_descLights.lightsFailure, false);
            }
        }

        void OnBlinkerLights(TelemetryId telemetryId, float value)
        {
            // Example: code 1 sets only the left side, 2 sets only the right side, and 0 or any
            // other value clears both.
            if (value == 1f)
            {
                _leftBlinkerValue = true;
                _rightBlinkerValue = false;
            }
            else if (value == 2f)
            {
                _leftBlinkerValue = false;
                _rightBlinkerValue = true;
            }
            else
            {
                _leftBlinkerValue = false;
                _rightBlinkerValue = false;
            }
            // When _isInitialAnimation is true,
            // CheckBlinkers stops all blinking and returns.
            _lightsHandler.CheckBlinkers(_isInitialAnimation, IsEngineRunning, KeyState, _leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
        }

        void OnWarningLights(TelemetryId telemetryId, float value)
        {
            // Both arguments go unused. The cached left, right and warning fields, already updated
            // by Update, decide the blink state.
            _lightsHandler.CheckBlinkers( _isInitialAnimation, IsEngineRunning, KeyState, _leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
            ApplyOnPanel(telemetryId);
        }
        
        void OnDestroy()
        {
            // Stops the LightsHandler's blink coroutines when Unity destroys this component.
            _lightsHandler.OnDestroy();
        }
    }
}
