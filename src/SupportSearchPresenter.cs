using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Lists the supports on the typed route through the product's static
    /// "&lt;Page&gt;SupportsInfoList".GetList(string route) (rows with SupportID, STREETNAME and
    /// SignCount; the product matches the route text as it likes, "" meaning all). The route
    /// button toggles exact matching, which keeps only rows whose STREETNAME equals the text.
    /// Select hands the support id to ISubscriberService.RaiseSupportSelected and goes back.
    /// </summary>
    public class SupportSearchPresenter : PresenterBase, IPresenter
    {
        // Row properties by view column, for sorting.
        private static readonly string[] columnProperties = { "SupportID", "STREETNAME", "SignCount" };

        private ISupportSearchView view;
        private IServiceMgr serviceMgr;
        private IReflectionService reflector;
        private string listClassName;
        private string route = "";
        private bool exact;
        private int sortColumn = -1;
        private bool descending;
        private List<object> rows = new List<object>();

        public SupportSearchPresenter(ISupportSearchView view, string uri, IServiceMgr serviceMgr)
            : base(uri)
        {
            this.view = view;
            this.serviceMgr = serviceMgr;
            this.reflector = serviceMgr.GetService<IReflectionService>();
            screen = "Find Support";

            // "Mobile/Components/Signs/Supports/Search" gives "SignsSupportsInfoList".
            listClassName = GetUriBaseComponent() + GetUriSubComponent() + "InfoList";
            GetUriString("filter", ref route);

            view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
            view.SelectBtnPressed += new ButtonClickedEventHandler(SelectBtnPressed);
            view.RouteBtnPressed += new ButtonClickedEventHandler(RouteBtnPressed);
            view.RouteTextChanged += new TextboxChangedEventHandler(RouteTextChanged);
            view.ColumnClicked += new ColumnClickedEventHandler(ColumnClicked);

            view.Route = route;
            view.SetRouteState(exact);
            UpdateList();
        }

        private void UpdateList()
        {
            Cursor.Current = Cursors.WaitCursor;
            rows.Clear();
            IList found = (IList)reflector.InvokeStaticMethod(listClassName, "GetList", new object[] { route });
            foreach (object row in found)
            {
                if (!exact || string.Compare(Convert.ToString(reflector.GetProperty(row, "STREETNAME")), route.Trim(), true) == 0)
                {
                    rows.Add(row);
                }
            }
            if (sortColumn > -1)
            {
                rows.Sort(CompareRows);
            }
            view.UpdateList(rows);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Compares the sorted column's values: numbers as numbers, anything else as text without
        /// regard to case; empty values first.
        /// </summary>
        private int CompareRows(object a, object b)
        {
            object x = reflector.GetProperty(a, columnProperties[sortColumn]);
            object y = reflector.GetProperty(b, columnProperties[sortColumn]);
            int result;
            if (x == null || y == null)
            {
                result = (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            else if (x is IComparable && x.GetType() == y.GetType() && !(x is string))
            {
                result = ((IComparable)x).CompareTo(y);
            }
            else
            {
                result = string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
            }
            return descending ? -result : result;
        }

        private void ColumnClicked(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= columnProperties.Length)
            {
                return;
            }
            // A second click on the same column reverses the order.
            descending = (columnIndex == sortColumn) && !descending;
            sortColumn = columnIndex;
            UpdateList();
        }

        private void RouteTextChanged(string value)
        {
            route = value;
            UpdateList();
        }

        private void RouteBtnPressed()
        {
            exact = !exact;
            view.SetRouteState(exact);
            UpdateList();
        }

        private void SelectBtnPressed()
        {
            int index = view.SelectedIndex;
            if (index < 0 || index >= rows.Count)
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage("No support selected.", MessageType.Warning);
                return;
            }

            // Raised before Back: EditChildPresenter drops its listener when it is reloaded.
            string supportId = Convert.ToString(reflector.GetProperty(rows[index], "SupportID"));
            serviceMgr.GetService<ISubscriberService>().RaiseSupportSelected(supportId);
            serviceMgr.GetService<INavigationService>().Back();
        }

        private void CloseBtnPressed()
        {
            serviceMgr.GetService<INavigationService>().Back();
        }

        public override void Load()
        {
            view.SetInitialFocus();
        }

        public override void Reload()
        {
            view.SetInitialFocus();
        }
    }
}
