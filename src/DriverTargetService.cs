namespace TellaDor.Services
{
    /// <summary>
    /// The driver's targets; the gauges tag themselves with their TargetKey.
    /// </summary>
    public class DriverTargetService : IDriverTargetService
    {
        public enum TargetKey
        {
            Speedometer,
            Tachometer
        }
    }
}
