/*
 * Shows failure warning icons and a blinking caution light. Battery, oil-pressure and
 * dump-position changes arrive through ApplyOnPanel. Breakdown writes set the engine-failure and
 * overheating flags. Ignition-key changes run a timed lamp test and then show the current state.
 * The caution light blinks in a Unity coroutine named "Caution" while IsAnyFailure holds, and
 * _isCautionBlinking guards against starting a second loop. Icons are shown only while the engine
 * runs or the key is 0; otherwise incoming values only hide their mapped icons.
 */
using System.Collections;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class DPFailuresHandler : GenericPanelHandler
    {
        private HDES_DP_Failures _descFailures;
        private bool _isEngineRunning;
        private bool _isEngineFailure;
        private bool _isTransmissionFailure;
        private bool _isTransmissionOilFilterFailure;
        private bool _isWaterOverheating;
        private bool _isAirPressureWarning;
        /// <summary>
        /// True while a Caution loop runs. Clearing it ends the loop after its current 0.3 s wait,
        /// and the loop then switches caution off.
        /// </summary>
        private bool _isCautionBlinking;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descFailures = GetComponent<HDES_DP_Failures>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.DumpPosition, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DumpPosition, ApplyOnPanel);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Starts with the engine treated as not running and every icon hidden until a key
            // value arrives.
            OnEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }

        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.MotorOilPressure, _descFailures.EngineOilPressureWarning);
            AddSprite(DataBusKey.BatteryFailure, _descFailures.Battery);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Equivalent to _isEngineRunning || _keyState == 0. At the initial key -1 with the
            // engine off, the else branch hides the mapped icons even when the value is true.
            if (_isEngineRunning || (_keyState == 0  && !_isEngineRunning))
            {
                if (dataBusObject.Id == DataBusKey.DumpPosition)
                {
                    // The tipper icon is not in the sprites dictionary, so it is set here
                    // directly.
                    SetActive(_descFailures.TipperPositionFailure, IsDumpRaised(dataBusObject));
                }
                if (sprites.ContainsKey(dataBusObject.Id))
                {
                    base.ApplyOnPanel(dataBusObject);
                }

                // The _isCautionBlinking check keeps a second blinking coroutine from starting while
                // one already runs; a loop whose flag was cleared but that still waits is stopped.
                if (IsAnyFailure() && !_isCautionBlinking)
                {
                    StopCoroutine("Caution");
                    StartCoroutine("Caution");
                }
                else if (!IsAnyFailure())
                {
                    // The running loop notices the cleared flag after its wait and switches
                    // caution off.
                    _isCautionBlinking = false;
                }
            }
            else if (sprites.ContainsKey(dataBusObject.Id))
            {
                foreach (Image image in sprites[dataBusObject.Id])
                {
                    SetActive(image, false);
                }
            }
        }

        private bool IsDumpRaised(DataBusObject dataBusObject)
        {
            // The threshold is inclusive: 0.04 hides the icon and 0.05 shows it. The unboxing cast
            // throws if Value holds anything other than a float.
            return (float) dataBusObject.Value >= 0.05f;
        }

        /// <summary>
        /// -1 is the starting value and can also be received from the bus; any other value counts
        /// as a key position.
        /// </summary>
        private int _keyState = -1;

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            // Only a change from -1 to another value starts the lamp test, and only a change back
            // to -1 clears everything. For example, -1→0 starts the test, 0→1 just stores 1, and
            // 1→-1 hides all icons.
            if (_keyState == -1)
            {
                _keyState = (int)dataBusObject.Value;
                if(_keyState != -1)
                {
                    StartCoroutine("InitialAnimation", InitialAnimationSeconds);
                }
            }
            else if (_keyState != -1)
            {
                _keyState = (int)dataBusObject.Value;
                if (_keyState == -1)
                {
                    ForceDisplayIndicators(false);
                    // ForceDisplayIndicators has cleared _isCautionBlinking, so a running Caution
                    // loop also ends after its wait.
                    StopCoroutine("InitialAnimation");
                }
            }
                
        }

        /// <summary>
        /// Lamp test: every icon is on for the given seconds, then the real state is drawn.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            // false is passed as the second argument of the bus reads and is used as the caution
            // state when there is no failure.
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool state)
        {
            SetActive(_descFailures.TransmissionFailure, _isTransmissionFailure);
            SetActive(_descFailures.Battery, this.GetValue<bool>(DataBusKey.BatteryFailure, state));
            SetActive(_descFailures.EngineFailure, _isEngineFailure);
            SetActive(_descFailures.TransmissionOilFilterFailure, _isTransmissionOilFilterFailure);
            SetActive(_descFailures.EngineOilPressureWarning, this.GetValue<bool>(DataBusKey.MotorOilPressure, state));
            // Wraps the stored dump position in a DataBusObject so the same 0.05 threshold applies
            // here.
            SetActive(_descFailures.TipperPositionFailure, IsDumpRaised(new DataBusObject(DataBusKey.DumpPosition, this.GetValue<float>(DataBusKey.DumpPosition,0))));
            SetActive(_descFailures.AirPressureWarning, _isAirPressureWarning);
            SetActive(_descFailures.WaterOverheating, _isWaterOverheating);

            if(IsAnyFailure() && !_isCautionBlinking)
            {
                // As in ApplyOnPanel, a loop already running is left alone.
                StopCoroutine("Caution");
                StartCoroutine("Caution");
            }
            else if (!IsAnyFailure())
            {
                _isCautionBlinking = false;
                SetActive(_descFailures.Caution, state);
            }

        }

        /// <summary>
        /// Clearing _isCautionBlinking ends any running Caution loop. That loop switches caution
        /// off after its current wait, even just after this method set caution on.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            SetActive(_descFailures.TransmissionFailure, state);
            SetActive(_descFailures.Battery, state);
            SetActive(_descFailures.EngineFailure, state);
            SetActive(_descFailures.TransmissionOilFilterFailure, state);
            SetActive(_descFailures.EngineOilPressureWarning, state);
            SetActive(_descFailures.TipperPositionFailure, state);
            SetActive(_descFailures.AirPressureWarning, state);
            SetActive(_descFailures.WaterOverheating, state);
            _isCautionBlinking = false;
            SetActive(_descFailures.Caution, state);
        }

        private void OnEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {

            // Values that are not a Breakdown are ignored. Only the EngineFailure and Overheating
            // ids change flags and icons, and they do so without the engine/key gate; other ids
            // only re-check the caution state.
            if (dataBusObject.Value is Breakdown)
            {
                bool status = ((Breakdown) dataBusObject.Value).IsBrokenDown;

                if (((Breakdown) dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.EngineFailure)
                {
                    _isEngineFailure = status;
                    SetActive(_descFailures.EngineFailure, status);
                }

                if (((Breakdown)dataBusObject.Value).Id == VehicleDynamics.Breakdown.Id.Overheating)
                {
                    _isWaterOverheating = status;
                    SetActive(_descFailures.WaterOverheating, status);
                }

                if (IsAnyFailure() && !_isCautionBlinking)
                {
                    StopCoroutine("Caution");
                    StartCoroutine("Caution");
                }
                else if (!IsAnyFailure())
                {
                   _isCautionBlinking = false;
                }
            }
        }

        /// <summary>
        /// False when the key has no value; the cast throws if the stored value is not a bool.
        /// </summary>
        private bool TryRead(DataBusKey id)
        {
            DataBusObject ret;
            return databus.TryRead(id, out ret) && (bool) ret.Value;
        }

        /// <summary>
        /// Evaluated left to right and short-circuited, so the bus is read only when the earlier
        /// flags are false.
        /// </summary>
        private bool IsAnyFailure()
        {
            return _isTransmissionFailure ||
                   TryRead(DataBusKey.BatteryFailure) ||
                   _isEngineFailure ||
                   _isTransmissionOilFilterFailure ||
                   TryRead(DataBusKey.MotorOilPressure) ||
                   _isAirPressureWarning ||
                   _isWaterOverheating;
        }

        /// <summary>
        /// Toggles every 0.3 s, so one full blink cycle takes 0.6 s, until _isCautionBlinking is
        /// cleared.
        /// </summary>
        private IEnumerator Caution()
        {
            bool lastStatus = false;
            SetActive(_descFailures.Caution, false);
            // Unity runs a coroutine body up to its first yield inside StartCoroutine, so the flag
            // is already set when the caller's next check happens.
            _isCautionBlinking = true;
            while (_isCautionBlinking)
            {
                // The first toggle switches caution on at once: on at 0 s, off at 0.3 s, on at 0.6
                // s.
                lastStatus = !lastStatus;
                SetActive(_descFailures.Caution, lastStatus);
                yield return new WaitForSeconds(0.3f);
            }
            SetActive(_descFailures.Caution, false);

        }
        private void OnDestroy()
        {
            // Unity calls OnDestroy when the component is destroyed.
            StopCoroutine("Caution");
        }
    }
}
