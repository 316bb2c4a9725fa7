using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Search screens (screentype=Search) list "&lt;P&gt;&lt;class&gt;SearchInfoList" (falling back to
    /// "Versa&lt;class&gt;SearchInfoList" in InfoListviewPresenter); otherwise the where clause given
    /// as the navigation parameter filters "&lt;P&gt;&lt;class&gt;InfoList". View opens the selected
    /// record (InfoListviewPresenter's Edit URI, which NavigationService hands to Mobile/Child/Edit
    /// with classname, oid and tab).
    /// </summary>
    public class SearchPresenter : PresenterBase, IPresenter
    {
        private ISearchView view;
        private IServiceMgr serviceMgr;
        private InfoListviewPresenter listPresenter;

        public SearchPresenter(ISearchView view, string uri, IServiceMgr serviceMgr)
            : base(uri)
        {
            this.view = view;
            this.serviceMgr = serviceMgr;
            Cursor.Current = Cursors.WaitCursor;

            string pageName = "";
            string className = "";
            string screenType = "";
            GetUriString("pagename", ref pageName);
            GetUriString("class", ref className);
            GetUriString("screentype", ref screenType);
            // The parameter can only be read while ShowScreen runs, that is, now.
            string filter = serviceMgr.GetService<INavigationService>().GetParameter() as string;
            if (filter == null)
            {
                filter = "";
            }

            string infoListClassName = pageName + className + (screenType == "Search" ? "SearchInfoList" : "InfoList");
            listPresenter = new InfoListviewPresenter(view.GetListControl(), serviceMgr, infoListClassName,
                pageName, className, screenType, filter);

            view.CancelBtnPressed += new ButtonClickedEventHandler(CancelBtnPressed);
            view.ViewBtnPressed += new ButtonClickedEventHandler(ViewBtnPressed);
            // Subscribed before SetMode, which selects the first filter and so loads the list.
            view.ComboSelectedIndexChanged += new ComboSelectedIndexChangedEventHandler(ComboSelectedIndexChanged);

            ViewMode mode = ViewMode.List;
            if (className == "Events")
            {
                mode = ViewMode.Events;
            }
            else if (className == "Inspections")
            {
                mode = ViewMode.Inspections;
            }
            else if (pageName == "WorkOrders" && screenType == "Search")
            {
                // Work orders are filtered by open/closed (SearchView's WorkOrderList mode).
                mode = ViewMode.WorkOrderList;
            }
            view.SetMode(mode);

            // List mode has no filter combo, so nothing has loaded the list yet.
            if (mode == ViewMode.List)
            {
                listPresenter.Refresh();
                view.SetCount(listPresenter.GetCount());
            }

            screen = StringUtils.GetRSetConceptualNameFromNamespace(pageName) + " " + (className.Length > 0 ? className : "List");
            Cursor.Current = Cursors.Default;
        }

        private void ComboSelectedIndexChanged(int index)
        {
            listPresenter.FilterList(index);
            view.SetCount(listPresenter.GetCount());
        }

        private void ViewBtnPressed()
        {
            listPresenter.ViewSelectedItem();
        }

        private void CancelBtnPressed()
        {
            serviceMgr.GetService<INavigationService>().Back();
        }

        public override void Load()
        {
            view.SetInitialFocus();
        }

        /// <summary>
        /// Back from an edit screen: the record may have changed, so the list is read again.
        /// </summary>
        public override void Reload()
        {
            listPresenter.Refresh();
            view.SetCount(listPresenter.GetCount());
            view.SetInitialFocus();
        }
    }
}
