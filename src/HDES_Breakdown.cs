using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The breakdown icons; DefaultImage borrows the sprite of the clutch, puncture, suspension or
    /// wheel-misalignment icon.
    /// </summary>
    public class HDES_Breakdown : AbstractHComponentDescriptor
    {
        public Image DefaultImage;
        public Image ServiceBrake;
        public Image SteeringSystemFailure;
        public Image ClutchBroken;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image WheelMisalingnment;
        public Image LockedDoors;
    }
}
