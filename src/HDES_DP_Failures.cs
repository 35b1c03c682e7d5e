/*
 * Lamp images for a DP panel's failure and warning signs, from the transmission, battery and
 * engine to tipper position, air pressure, overheating and caution.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Failures : AbstractHComponentDescriptor
    {
        public Image TransmissionFailure;
        public Image Battery;
        public Image EngineFailure;
        public Image TransmissionOilFilterFailure;
        public Image EngineOilPressureWarning;
        public Image TipperPositionFailure;
        public Image AirPressureWarning;
        public Image WaterOverheating;
        public Image Caution;
    }
}
