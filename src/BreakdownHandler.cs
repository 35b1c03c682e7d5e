/*
 * Shows breakdown icons by setting their alpha. Several breakdowns share DefaultImage by copying
 * their own sprite into it. A request to show is obeyed only when the engine is running or
 * KeyState is 0; a request to hide is always obeyed. Callers must set IsEngineRunning and KeyState
 * before the update calls, because every show reads them. A locked-doors notice is shown for 3 s
 * through the coroutine service, and DefaultImage is hidden during that time.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class BreakdownHandler
    {
        protected ICoroutineService _coroutineService;
        private HDES_Breakdown _descriptor;

        public bool IsEngineRunning { get; set; }
        public int KeyState { get; set; }

        public BreakdownHandler(HDES_Breakdown descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public void SetBreakdownState(bool value)
        {
            if (value)
            {
                // The gate reduces to IsEngineRunning || KeyState == 0. With the engine off and
                // KeyState 1, a true request is ignored and the icon keeps its current alpha. A
                // null sprite keeps an empty DefaultImage hidden.
                if (_descriptor.DefaultImage.sprite != null && (IsEngineRunning || (KeyState == 0 && !IsEngineRunning)))
                {
                    SetActive(_descriptor.DefaultImage, value);
                }
            }
            else
            {
                SetActive(_descriptor.DefaultImage, value);
            }
        }

        public void UpdateBrakeFailure(bool value)
        {
            if (value)
            {
                if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
                {
                    SetActive(_descriptor.ServiceBrake, value);
                }
            }
            else
            {
                SetActive(_descriptor.ServiceBrake, value);
            }
        }

        public void UpdateSteeringBroken(bool value)
        {
            if (value)
            {
                if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
                {
                    SetActive(_descriptor.SteeringSystemFailure, value);
                }
            }
            else
            {
                SetActive(_descriptor.SteeringSystemFailure, value);
            }
        }

        public void UpdateClutchBroken(bool value)
        {
            // DefaultImage holds one sprite at a time: a true call replaces it, and a false call
            // clears it whichever breakdown set it.
            _descriptor.DefaultImage.sprite = value ? _descriptor.ClutchBroken.sprite : null;
            SetBreakdownState(value);
        }

        public void UpdatePuncture(bool value)
        {
            _descriptor.DefaultImage.sprite = value ? _descriptor.Puncture.sprite : null;
            SetBreakdownState(value);
        }

        public void UpdateSuspensionFailure(bool value)
        {
            _descriptor.DefaultImage.sprite = value ? _descriptor.SuspensionFailure.sprite : null;
            SetBreakdownState(value);
        }

        public void UpdateWheelMisalignment(bool value)
        {
            _descriptor.DefaultImage.sprite = value ? _descriptor.WheelMisalingnment.sprite : null;
            SetBreakdownState(value);
        }

        internal void SetLockedDoor(bool value)
        {
            SetActive(_descriptor.LockedDoors, value);

            if (value)
            {
                // The locked-doors icon is hidden again after 3 s.
                _coroutineService.StartCoroutine(this, LateCall(3.0f, _descriptor.LockedDoors));
            }
        }

        /// <summary>
        /// Hides the shared DefaultImage during the wait. Afterwards SetBreakdownState(true) shows
        /// it again only if a sprite remains and the engine/key gate passes.
        /// </summary>
        private IEnumerator<float> LateCall(float seconds, Image image)
        {
            SetBreakdownState(false);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            SetActive(image, false);
            SetBreakdownState(true);
        }

        /// <summary>
        /// ServiceBrake and SteeringSystemFailure are left unchanged here.
        /// </summary>
        public void ShutoffAdditionalBreakdowns()
        {
            SetActive(_descriptor.DefaultImage, false);
            SetActive(_descriptor.WheelMisalingnment, false);
            SetActive(_descriptor.Puncture, false);
            SetActive(_descriptor.SuspensionFailure, false);
            SetActive(_descriptor.ClutchBroken, false);
            SetActive(_descriptor.LockedDoors, false);
        }

        public void SetActive(Graphic graphic, bool set)
        {
            Color color = graphic.color;
            color.a = set ? 1.0f : 0.0f;
            graphic.color = color;
        }

        /// <summary>
        /// Ends any LateCall wait that SetLockedDoor started.
        /// </summary>
        internal void StopCoroutines()
        {
            _coroutineService.StopAllCoroutines(this);

        }
    }
}
