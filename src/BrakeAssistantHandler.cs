/*
 * Drives one brake-assistant image from a device's status and mode. Status shows or hides the
 * image through its alpha. Mode sets its colour and, for yellow and orange, starts a blink loop
 * through the coroutine service, keyed on this handler. The blink toggles Image.enabled, which is
 * a separate channel from alpha. A new mode ends the old blink in two ways: the _changeMode flag,
 * and StopAllCoroutines in UpdateMode. The last mode is kept so that re-enabling can apply it
 * again.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class BrakeAssistantHandler
    {
        protected ICoroutineService _coroutineService;
        private HDES_BrakeAssistant _descriptor;
        /// <summary>
        /// Set on every mode change; a running blink loop exits when it next checks this flag after
        /// a wait.
        /// </summary>
        private bool _changeMode;
        /// <summary>
        /// Last mode received, applied again when status returns to ENABLED.
        /// </summary>
        private BrakeAssistantDevice.Mode _mode;

        public BrakeAssistantHandler(HDES_BrakeAssistant descriptor, ICoroutineService coroutineService)
        {
            _descriptor = descriptor;
            _coroutineService = coroutineService;
        }

        public BrakeAssistantDevice.Status Status { get; private set; }

        internal void OnBrakeAssitantStatus(BrakeAssistantDevice.Status status)
        {
            Status = status;
            switch (status)
            {
                case BrakeAssistantDevice.Status.ENABLED:
                    SetActive(_descriptor.BrakeAssistant, true);
                    // Disabling stopped the blink, maybe in its off half, so the mode is applied
                    // again.
                    OnBrakeAssitantMode(_mode);
                    break;
                case BrakeAssistantDevice.Status.DISABLED:
                    // Stops any blink loop so it does not keep toggling enabled while the image is
                    // hidden by alpha.
                    _coroutineService.StopAllCoroutines(this);

                    SetActive(_descriptor.BrakeAssistant, false);
                    break;
                default:
                    // Any status other than the two listed throws.
                    throw new ArgumentOutOfRangeException("status", status, null);
            }
        }

        internal void OnBrakeAssitantMode(BrakeAssistantDevice.Mode mode)
        {
            _changeMode = true;
            _mode = mode;
            switch (mode)
            {
                case BrakeAssistantDevice.Mode.GREEN:
                    UpdateMode(_descriptor.GreenColor); 
                    break;
                case BrakeAssistantDevice.Mode.YELLOW:
                    UpdateMode(_descriptor.YellowColor);
                    // UpdateMode has already stopped earlier loops, so only this loop runs. Yellow
                    // uses 0.2 s halves, a 0.4 s cycle. Orange uses 0.15 s halves, a 0.3 s cycle.
                    _coroutineService.StartCoroutine(this, Animation(0.2f));
                    break;
                case BrakeAssistantDevice.Mode.ORANGE:
                    UpdateMode(_descriptor.OrangeColor);
                    _coroutineService.StartCoroutine(this, Animation(0.15f));
                    break;
                case BrakeAssistantDevice.Mode.RED:
                    UpdateMode(_descriptor.RedColor);
                    break;
                case BrakeAssistantDevice.Mode.DEFAULT:
                    UpdateMode(_descriptor.DefaultColor);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }
        }

        /// <summary>
        /// Stopping every coroutine first keeps at most one blink loop alive. Setting enabled to
        /// true keeps a steady colour visible even if a blink was stopped in its off half.
        /// </summary>
        private void UpdateMode(Color color)
        {
            _coroutineService.StopAllCoroutines(this);
            _descriptor.BrakeAssistant.enabled = true;
            _descriptor.BrakeAssistant.color = color;
        }

        private IEnumerator<float> Animation(float seconds)
        {
            // Clears the flag that OnBrakeAssitantMode set, so this loop runs until the next mode
            // change.
            _changeMode = false;
            
            while (!_changeMode)
            {

                // Each pass waits, shows, waits, then hides. With 0.2 s the image is on at 0.2 s
                // and off at 0.4 s.
                yield return CoroutineUtils.WaitForSeconds(seconds);
                _descriptor.BrakeAssistant.enabled = true;

                yield return CoroutineUtils.WaitForSeconds(seconds);
                _descriptor.BrakeAssistant.enabled = false;

            }
        }

        /// <summary>
        /// Changes only alpha and leaves RGB and enabled as they are, so the mode colour survives a
        /// hide and a later show.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            Color color = sprite.color;
            color.a = set ? 1.0f : 0.0f;
            sprite.color = color;
        }
    }
}
