namespace TellaDor.HUD
{
    /// <summary>
    /// The tachometer's needles.
    /// </summary>
    public class HDES_Tachometer : AbstractHComponentDescriptor
    {
    }
}
