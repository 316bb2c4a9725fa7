using Csla;

namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// This is the presenter for the Mobile Home screen.
  /// </summary>
  public class MobileHomeScrnPresenter : PresenterBase, IPresenter
  {
    private IMobileHomeScrn view;
    private IServiceMgr serviceMgr;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="view"></param>
    /// <param name="uri"></param>
    /// <param name="serviceMgr"></param>
    public MobileHomeScrnPresenter(IMobileHomeScrn view, string uri, IServiceMgr serviceMgr)
      : base(uri)
    {
      this.view = view;
      this.serviceMgr = serviceMgr;
      this.screen = "Mobile/Home";
    }

    /// <summary>
    /// Reload the screen.
    /// </summary>
    override public void Reload()
    {
      view.LoadImages();
    }

    /// <summary>
    /// Called when screen is unloaded.
    /// </summary>
    public override void Unload()
    {
      // Images are released both on unload and when the screen goes inactive; Reload loads them
      // again.
      view.UnloadImages();
    }

    /// <summary>
    /// Called when screen is being made inactive.
    /// </summary>
		public override void MakeInactive()
		{
			view.UnloadImages();
		}
	}
}
