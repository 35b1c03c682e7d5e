namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the gauge panels, which hand their work to a DashboardHandler.
    /// </summary>
    public class HCOM_DashboardHandler : AbstractHComponent
    {
        protected DashboardHandler _dashboardHandler;

        protected override void Close()
        {
            base.Close();
            _dashboardHandler.Close();
        }
    }
}
