using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The lights panel; the blinkers, fog lamps, warning and failure lamps may be left out.
    /// </summary>
    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FullBeamLights;
        public Image PositionLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image lightsFailure;
    }
}
