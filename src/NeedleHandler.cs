/*
 * Turns dashboard needles to follow a live value. A value supplier is read each frame.
 * CalculateNeedleValue clamps its absolute value to the needle's range, CalculateRotation maps
 * that linearly to an angle, and a coroutine eases the pivot toward it with Lerp. Each constructor
 * sets only one source, the data bus or telemetry, so only the matching NeedleValueFor overload
 * can be used. Coroutines are owned by this instance, so UnRegisterNeedle and Close stop every
 * needle registered on it.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class NeedleHandler
    {
        /// <summary>
        /// Fallback easing rate, used when a needle's own Velocity is 0.
        /// </summary>
        public float NeedleVelocity = 5f;

        IDataBusService _dataBusService;
        ITelemetryService _telemetryService;
        ICoroutineService _coroutineService;
        
        public NeedleHandler(float needleVelocity, IDataBusService dataBus, ICoroutineService coroutineService)
        {
            NeedleVelocity = needleVelocity;
            
            if (dataBus != null)
            {
                _dataBusService = dataBus;
            }

            _coroutineService = coroutineService;
        }

        public NeedleHandler(float needleVelocity, ITelemetryService telemetryService, ICoroutineService coroutineService)
        {
            NeedleVelocity = needleVelocity;
            
            if (telemetryService != null)
            {
                _telemetryService = telemetryService;
            }

            _coroutineService = coroutineService;
        }

        public float NeedleValueFor(DataBusKey id)
        {
            DataBusObject value;
            // An absent key reads as 0. The Value must be a boxed float, since unboxing any other
            // numeric type throws InvalidCastException.
            if (!_dataBusService.TryRead(id, out value))
            {
                return 0f;
            }

            return (float) value.Value;
        }
        
        public float NeedleValueFor(TelemetryId id)
        {
            float value;
            if (!_telemetryService.TryGetValue(id, out value))
            {
                return 0f;
            }

            return value;
        }
        
        public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
        }
        
        public void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _coroutineService.StartCoroutine(this, SmoothRotationInBounds(needle, needleValue));
        }

        public void UnRegisterNeedle()
        {
            _coroutineService.StopAllCoroutines(this);
        }

        public IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Works in the -180 to 180 range so that the needle can take the shorter way round.
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
            while (true)
            {
                destinationValue = KeepAngleInBounds(CalculateRotation(needle,CalculateNeedleValue(needle,needleValue)));
                yield return CoroutineUtils.WaitForTheNextFrame();

                // Within 0.1 degree the needle snaps to the target instead of easing toward it
                // forever.
                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    // The target is the current angle plus the wrapped difference. From 170 toward
                    // -170, the difference of -340 wraps to 20, so the needle passes through 180
                    // instead of sweeping back 340 degrees. The factor is velocity times
                    // deltaTime: with 5 and 0.02 s, each frame closes 10% of the gap. Mathf.Lerp
                    // clamps a factor of 1 or more, so the needle jumps straight to the target.
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, currentValue + KeepAngleInBounds(destinationValue - currentValue), ((needle.Velocity != 0f) ? needle.Velocity : NeedleVelocity) * Time.deltaTime));
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        public IEnumerator<float> SmoothRotationInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // No wrapping here. From 350 to 10, the needle sweeps back 340 degrees through the
            // numbers in between.
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
            while (true)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
                yield return CoroutineUtils.WaitForTheNextFrame();

                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, ((needle.Velocity != 0f) ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }
        
        protected IEnumerator<float> SmoothReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle,CalculateNeedleValue(needle,value));
            // Ends once within 0.1 degree, checked before the wait. It uses NeedleVelocity alone
            // and ignores the needle's Velocity.
            while(Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle,CalculateNeedleValue(needle,value));
                yield return CoroutineUtils.WaitForTheNextFrame();

                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, NeedleVelocity * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }
        
        public IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle,CalculateNeedleValue(needle,value));
            // Ends within 0.1 degree without a final snap, so the needle can stop just short of
            // the target.
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle,CalculateNeedleValue(needle,value));
                yield return CoroutineUtils.WaitForTheNextFrame();

                currentValue= Mathf.Lerp(currentValue, destinationValue, ((needle.Velocity != 0f) ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
                SetRotation(needle.Pivot, currentValue);
            }
        }

        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            // Example: a range of 0 to 200 mapped to 120 down to -120 degrees puts value 100 at
            // 120 + (-240 / 200) * 100 = 0. MaxValue must differ from MinValue.
            return (needle.MinValueRotation + ((needle.MaxValueRotation - needle.MinValueRotation)) / (needle.MaxValue - needle.MinValue) * (value - needle.MinValue));
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            // Unity's object test skips a destroyed or missing pivot. The whole Euler vector is
            // replaced, so x and y become 0.
            if (pivot)
                pivot.localEulerAngles = Vector3.forward * rotation;
        }

        public float KeepAngleInBounds(float currentValue)
        {
            // Example: 350 becomes -10 and -190 becomes 170; exactly 180 and -180 are left
            // unchanged.
            while(currentValue > 180){
                currentValue -= 360;
            }
            while(currentValue < -180){
                currentValue += 360;
            }
            return currentValue;
        }

        public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
           // Abs makes a negative reading show as positive: with a range of 0 to 200, -30 shows 30
           // and 250 shows 200.
           return Mathf.Clamp(Mathf.Abs(value.Invoke()), needle.MinValue, needle.MaxValue);
        }

        public void Close()
        {
            _coroutineService.StopAllCoroutines(this);
        }
    }
}
