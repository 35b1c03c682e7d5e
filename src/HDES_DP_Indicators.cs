/*
 * Segmented bars for fuel, water, converter oil, hydraulic oil, the retarder and retarder oil
 * temperature, plus a retarder icon.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Indicators : AbstractHComponentDescriptor
    {
        public Bar FuelBar;
        public Bar WaterTemperatureBar;
        public Bar ConverterOilTemperatureBar;
        public Bar HydraulicOilTemperatureBar;
        public Bar Retarder;
        public Bar RetarderOilTemperature;
        public Image RetarderIcon;
    }
}
