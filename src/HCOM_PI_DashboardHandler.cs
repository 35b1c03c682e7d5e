namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the telemetry gauge panels; holding and closing the DashboardHandler is the same as
    /// on the bus.
    /// </summary>
    public class HCOM_PI_DashboardHandler : HCOM_DashboardHandler
    {
    }
}
