namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Help screen. The page itself is shown by the main form's browser pane (NavigationService).
    /// </summary>
    public interface IHelpView
    {
    }
}
