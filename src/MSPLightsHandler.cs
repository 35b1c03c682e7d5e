using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the DP and BDZP lights panels, whose blinkers follow Time.time.
    /// </summary>
    public class MSPLightsHandler : GenericPanelHandler
    {
        private const float BlinkRate = 0.3f;

        /// <summary>
        /// Called every frame. Outside the lamp test a side is lit for the first 0.3 s of each
        /// 0.6 s while its key or the warning lights are on and the engine runs or the key is at 0.
        /// </summary>
        protected void CheckBlinkers(Image leftBlinker, Image rightBlinker)
        {
            if (_isInitialAnimation) return;
            bool warning = TryRead(DataBusKey.WarningLights);
            bool lit = (IsEngineRunning || KeyState == 0) && Time.time % (2 * BlinkRate) < BlinkRate;
            SetActive(leftBlinker, lit && (warning || TryRead(DataBusKey.LeftBlinkerLights)));
            SetActive(rightBlinker, lit && (warning || TryRead(DataBusKey.RightBlinkerLights)));
        }
    }
}
