using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The front and rear work-light lamps.
    /// </summary>
    public class HDES_BDZP_Lights : AbstractHComponentDescriptor
    {
        public Image FrontLights;
        public Image BackLights;
    }
}
