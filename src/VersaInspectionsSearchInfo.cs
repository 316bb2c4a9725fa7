/*
 * A read-only row that describes one inspection in search results, built only from within its own
 * assembly from an oid, a parent oid, date text, a route and an id string. The date is kept as a
 * SmartDate shown as MM/dd/yy. The Sort properties join it in year-month-day form with the route
 * or id, so plain string ordering follows the date. GetIdValue gives CSLA the oid as the object's
 * identity.
 */
using System;
using Csla;

namespace QuateRio.Mobile.Core
{
    public class VersaInspectionsSearchInfo : ReadOnlyBase<VersaInspectionsSearchInfo>
    {
        int oid;
        int parentOid;
        SmartDate date = new SmartDate();
        string route;
        string id;

        internal VersaInspectionsSearchInfo(
            int oid, int parentOid, string date, string route, string id)
        {
            this.oid = oid;
            this.parentOid = parentOid;
            // The format is set before Text is assigned, so Date returns a two-digit month, day
            // and year.
            this.date.FormatString = "MM'/'dd'/'yy";
            this.date.Text = date;
            this.route = route;
            this.id = id;
        }

        public int Oid
        {
            get { return oid; }
        }

        public int ParentOid
        {
            get { return parentOid; }
        }

        public string Date
        {
            get { return this.date.Text; }
        }

        public string Route
        {
            get { return this.route; }
        }

        public string Id
        {
            get { return this.id; }
        }

        public string SortDate
        {
            get { return this.FormatDate() + " " + this.FormatRoute(); }
        }

        public string SortDriveBy
        {
            get { return this.FormatRoute() + " " + this.FormatDate(); }
        }

        public string SortId
        {
            get { return this.id + " " + this.FormatDate(); }
        }

        private string FormatDate()
        {
            // An empty date gives an empty prefix, so undated rows sort before dated ones in
            // SortDate.
            if (this.date.Text.Length == 0)
                return "";
            DateTime dt = this.date.Date;
            // A zero-padded four-digit year, then a two-digit month and day, makes text comparison
            // match date order across years, which MM/dd/yy would not.
            return String.Format("{0:0000} {1:00} {2:00}", dt.Year, dt.Month, dt.Day);
        }

        private string FormatRoute()
        {
            return this.route;
        }

        protected override object GetIdValue()
        {
            return oid;
        }
    }
}
