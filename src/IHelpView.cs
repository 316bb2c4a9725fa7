// The help view's interface, written from HelpView.cs (which implements it) and HelpPresenter;
// no caller uses a member, so it is a marker.
namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Help screen. The page itself is shown by the main form's browser pane (NavigationService).
    /// </summary>
    public interface IHelpView
    {
    }
}
