/*
 * Shows the dashboard's light sprites from values on the data bus. InitDict maps each bus key to a
 * descriptor sprite, and SubscribeToBus sends changes either to the base ApplyOnPanel or to the
 * blinker, warning and lights-failure handlers here. Blinker and warning changes both re-read the
 * left, right and warning values and pass them to a LightsHandler that runs the blink coroutines.
 * The lights-failure lamp is held off unless the engine runs or KeyState is 0, and an engine start
 * replays a failure the bus still holds.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_LightsHandler : GenericPanelHandler
    {
        HDES_TP_Lights _descLights;

        LightsHandler _lightsHandler;

        bool _isLightsFailure;

        /// <summary>
        /// The descriptor must be an HDES_TP_Lights, or the cast throws InvalidCastException. Both
        /// fields are set before the base call, so any override that call reaches already has the
        /// descriptor and the blinker handler.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = (HDES_TP_Lights) descriptor;
            _lightsHandler = new LightsHandler(_descLights, coroutineService);
            
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        protected override void InitDict()
        {
            // Position, dipped and full beam sprites are always added; every other sprite is
            // optional and is added only when the descriptor has it.
            AddSprite(DataBusKey.BeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FullBeamLights, _descLights.FullBeamLights);
            AddSprite(DataBusKey.PositionLights, _descLights.PositionLights);

            if (_descLights.LeftBlinker != null)
            {
                AddSprite(DataBusKey.LeftBlinkerLights, _descLights.LeftBlinker);
            }

            if (_descLights.RightBlinker != null)
            {
                AddSprite(DataBusKey.RightBlinkerLights, _descLights.RightBlinker);
            }

            if (_descLights.FrontFogLights != null)
            {
                AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            }
            
            if (_descLights.RearFogLights != null)
            {
                AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            }
            
            if (_descLights.Warning != null)
            {
                AddSprite(DataBusKey.WarningLights, _descLights.Warning);
            }
            
            if (_descLights.lightsFailure != null)
            {
                AddSprite(DataBusKey.LightsFailure, _descLights.lightsFailure);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            // Left and right blinkers are subscribed even without their sprites, because
            // LightsHandler.SetActive passes over a missing sprite. Fog, warning and failure keys
            // are subscribed only when their sprite exists.
            databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if (_descLights.FrontFogLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }
            
            if (_descLights.RearFogLights != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }
            
            if (_descLights.Warning != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            }
            
            if (_descLights.lightsFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.LightsFailure, OnLightsFailure);
                // EngineRunning is watched only to replay a failure, so it is tied to the failure
                // sprite as well.
                databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineStart);
            }
        }

        protected override void UnsubscribeToBus()
        {
            // Mirrors SubscribeToBus condition for condition, so each handler added there is
            // removed here. The descriptor's optional sprites must be the same at both calls.
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, OnBlinkerLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, OnBlinkerLights);

            if (_descLights.FrontFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            }
            
            if (_descLights.RearFogLights != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            }
            
            if (_descLights.Warning != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, OnWarningLights);
            }
            
            if (_descLights.lightsFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.LightsFailure, OnLightsFailure);
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineStart);
            }
        }
        
        void OnLightsFailure(DataBusObject dataBusObject)
        {
            // The test reduces to the engine running or KeyState being 0. Otherwise the lamp is
            // hidden and _isLightsFailure keeps its earlier value, so OnEngineStart has to replay
            // the failure later.
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                _isLightsFailure = (bool) dataBusObject.Value;
                SetActive(_descLights.lightsFailure, _isLightsFailure);
            }
            else
            {
                SetActive(_descLights.lightsFailure, false);
            }
        }

        /// <summary>
        /// A failure written while the lamp was held off shows once the engine runs.
        /// </summary>
        void OnEngineStart(DataBusObject dataBusObject)
        {
            // Example: a failure arrives while the engine is off and KeyState is 1, so the lamp
            // stays hidden. When EngineRunning turns true and TryRead still reports the failure, a
            // synthetic true goes through OnLightsFailure and shows it.
            if ((bool) dataBusObject.Value && TryRead(DataBusKey.LightsFailure))
            {
                OnLightsFailure(new DataBusObject(DataBusKey.LightsFailure, true));
            }
        }

        void OnBlinkerLights(DataBusObject obj)
        {
            // The event object is ignored. All three values are read fresh, so a left or right
            // change is judged together with the other blinker and the warning.
            var leftBlinkerLights = TryRead(DataBusKey.LeftBlinkerLights);
            var rightBlinkerLights = TryRead(DataBusKey.RightBlinkerLights);
            var warningLights = TryRead(DataBusKey.WarningLights);
            _lightsHandler.CheckBlinkers( _isInitialAnimation, IsEngineRunning, KeyState, leftBlinkerLights, rightBlinkerLights, warningLights);
        }

        void OnWarningLights(DataBusObject obj)
        {
            var leftBlinkerLights = TryRead(DataBusKey.LeftBlinkerLights);
            var rightBlinkerLights = TryRead(DataBusKey.RightBlinkerLights);
            var warningLights = TryRead(DataBusKey.WarningLights);
            _lightsHandler.CheckBlinkers( _isInitialAnimation, IsEngineRunning, KeyState, leftBlinkerLights, rightBlinkerLights, warningLights);
            // After the blinkers are updated, the warning sprite itself goes through the base
            // panel mapping like the other lamps.
            ApplyOnPanel(obj);
        }
        
        void OnDestroy()
        {
            // Stops the blink coroutines that the LightsHandler owns, so none keep toggling
            // sprites after this component is destroyed.
            _lightsHandler.OnDestroy();
        }
    }
}
