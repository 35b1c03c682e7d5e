/*
 * Blinks the left and right indicator sprites with one coroutine per side, hiding and showing them
 * through alpha only. CheckBlinkers is the single entry point: from the ignition state and the
 * left, right and warning requests, it starts, restarts or stops those coroutines. The
 * _isLeftBlinking and _isRightBlinking flags are shared with the coroutines, which set them when
 * they begin and loop while they stay true. Clearing a flag lets a coroutine finish and hide its
 * sprite at its next wake-up, while StopCoroutine ends it at once.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class LightsHandler
    {
        /// <summary>
        /// Seconds between toggles, so one full on-off cycle takes 0.6 s.
        /// </summary>
        const float BlinkRate = 0.3f;
        
        HDES_TP_Lights _lightsDescriptor;
        ICoroutineService _coroutineService;

        bool _isLeftBlinking;
        bool _isRightBlinking;
        bool _isLightsFailure;

        int _keyState = -1;

        /// <summary>
        /// Kept so that an older coroutine can be stopped before a new one starts for the same
        /// side, which keeps two loops from toggling one sprite.
        /// </summary>
        IEnumerator<float> _rightBlinkCoroutine;
        IEnumerator<float> _leftBlinkCoroutine;


        public LightsHandler(HDES_TP_Lights descLights, ICoroutineService coroutineService)
        {
            _lightsDescriptor = descLights;
            _coroutineService = coroutineService;
        }

        public void CheckBlinkers(bool isInitialAnimation, bool isEngineRunning, int keyState, bool leftBlinker, bool rightBlinker, bool warning)
        {
            if (isInitialAnimation)
            {
                // During the initial animation, both blinkers are forced off and the other inputs
                // are ignored.
                if (_isLeftBlinking || _isRightBlinking)
                {
                    if(ObjectUtil.IsNotNull(_leftBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                    if (ObjectUtil.IsNotNull(_rightBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
                    _isRightBlinking = false;
                    _isLeftBlinking = false;
                    SetActive(_lightsDescriptor.LeftBlinker, false);
                    SetActive(_lightsDescriptor.RightBlinker, false);
                }
                return;
            }


            if(isEngineRunning || (keyState == 0 && !isEngineRunning))
            {


                // A side stays wanted while its own blinker or the warning is on. Otherwise its
                // flag is cleared, and its coroutine exits within one BlinkRate wait.
                if (_isLeftBlinking && !(leftBlinker || warning))
                    _isLeftBlinking = false;
                if (_isRightBlinking && !(rightBlinker || warning))
                    _isRightBlinking = false;

                if (leftBlinker && !_isLeftBlinking)
                {
                    if (ObjectUtil.IsNotNull(_leftBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                    _leftBlinkCoroutine = LeftBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                }
                if (rightBlinker && !_isRightBlinking)
                {
                    if (ObjectUtil.IsNotNull(_rightBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
                    _rightBlinkCoroutine = RightBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
                }

                // The warning restarts both sides together unless both already blink, so they
                // toggle in phase. Example: with the left already blinking and the warning
                // switched on, both coroutines restart from off.
                if (warning && !(_isLeftBlinking && _isRightBlinking))
                {
                    if (ObjectUtil.IsNotNull(_leftBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                    if (ObjectUtil.IsNotNull(_rightBlinkCoroutine))
                        _coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
                    _leftBlinkCoroutine = LeftBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _leftBlinkCoroutine);
                    _rightBlinkCoroutine = RightBlink(BlinkRate);
                    _coroutineService.StartCoroutine(this, _rightBlinkCoroutine);
               }

           }
           else
           if (_isLeftBlinking || _isRightBlinking)
           {
                // Outside the engine-running or KeyState 0 case, the coroutines are stopped at
                // once, so the sprites are hidden here rather than by the coroutines.
                if (ObjectUtil.IsNotNull(_leftBlinkCoroutine))
                    _coroutineService.StopCoroutine(this, _leftBlinkCoroutine);
                if (ObjectUtil.IsNotNull(_rightBlinkCoroutine))
                    _coroutineService.StopCoroutine(this, _rightBlinkCoroutine);
               _isRightBlinking = false;
               _isLeftBlinking = false;
               SetActive(_lightsDescriptor.LeftBlinker, false);
               SetActive(_lightsDescriptor.RightBlinker, false);
           }
       }

        IEnumerator<float> LeftBlink(float blinkRate)
        {
            bool lastStatus = false;
            // Starts hidden and toggles before the first wait, so the first visible step is on.
            SetActive(_lightsDescriptor.LeftBlinker, false);
            _isLeftBlinking = true;
            while(_isLeftBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_lightsDescriptor.LeftBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);     
            }
            // Reached only when the flag is cleared. A stopped coroutine never gets here, which is
            // why callers that stop coroutines hide the sprites themselves.
            SetActive(_lightsDescriptor.LeftBlinker, false);
        }

        IEnumerator<float> RightBlink(float blinkRate)
        {
            bool lastStatus = false;
            SetActive(_lightsDescriptor.RightBlinker, false);
            _isRightBlinking = true;
            while (_isRightBlinking)
            {
                lastStatus = !lastStatus;
                SetActive(_lightsDescriptor.RightBlinker, lastStatus);
                yield return CoroutineUtils.WaitForSeconds(blinkRate);
            }
            SetActive(_lightsDescriptor.RightBlinker, false);
        }

        public void OnDestroy()
        {
            // The blink flags are left as they were; only the coroutines and their references are
            // cleared.
            _coroutineService.StopAllCoroutines(this);
            _leftBlinkCoroutine = null;
            _rightBlinkCoroutine = null;
        }

        /// <summary>
        /// Only alpha changes, so the sprite keeps its colour and its GameObject stays active; a
        /// descriptor without that sprite is passed over.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            if (sprite == null) return;
            Color color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }
    }
}
