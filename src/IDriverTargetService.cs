/*
 * A marker interface with no members; HScreen exposes one instance through IHScreen.
 */
namespace TellaDor.Services
{
    public interface IDriverTargetService
    {
    }
}
