namespace QuateRio.Mobile.Core
{
    public class HelpPresenter : PresenterBase, IPresenter
    {
        public HelpPresenter(IHelpView view, string uri, IServiceMgr serviceMgr)
            : base(uri)
        {
            // NavigationService compares this name to switch the browser pane on and off.
            screen = "Help";
        }
    }
}
