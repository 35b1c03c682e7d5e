namespace TellaDor.HUD
{
    /// <summary>
    /// The speedometer's needles.
    /// </summary>
    public class HDES_Speedometer : AbstractHComponentDescriptor
    {
    }
}
