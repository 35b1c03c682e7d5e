namespace TellaDor.HUD
{
    /// <summary>
    /// Marks the component that holds a panel's images and settings.
    /// </summary>
    public interface IHComponentDescriptor
    {
    }
}
