/*
 * Holds the text masks and exact-match flags for a sign search, built either from explicit values
 * or by parsing a filter string through URI key lookups. After construction, the values are
 * exposed only through read-only properties, so nothing outside the constructors changes them.
 */
namespace QuateRio.Mobile.Core
{
    public class SignsSearchCriteria
    {
        bool routeExact, mutcdExact;
        /// <summary>
        /// Masks start as empty strings, and the filter constructor hands these starting values by
        /// ref to the URI lookups.
        /// </summary>
        string idMask = string.Empty, suppIdMask = string.Empty, addrFromMask = string.Empty, addrToMask = string.Empty, routeMask = string.Empty, mutcdMask = string.Empty;
        /// <summary>
        /// Stores each argument exactly as given, including null, replacing the empty-string
        /// defaults.
        /// </summary>
        public SignsSearchCriteria(string idMask, string suppIDMask, string addrFromMask, string addrToMask, string routeMask, bool routeExact, string mutcdMask, bool mutcdExact)
        {
            this.idMask = idMask;
            this.suppIdMask = suppIDMask;
            this.addrFromMask = addrFromMask;
            this.addrToMask = addrToMask;
            this.routeMask = routeMask;
            this.routeExact = routeExact;
            this.mutcdMask = mutcdMask;
            this.mutcdExact = mutcdExact;
        }

        /// <summary>
        /// Leaves every mask empty and both exact flags false.
        /// </summary>
        public SignsSearchCriteria() { }

        public SignsSearchCriteria(string filter)
        {
            // Each field is read from its own key in the filter, and the two exact flags start
            // false before their boolean lookups.
            URI uri = new URI(filter);
            uri.GetKeyValueString("id", ref idMask);
            uri.GetKeyValueString("supportid", ref suppIdMask);
            uri.GetKeyValueString("addfrom", ref addrFromMask);
            uri.GetKeyValueString("addto", ref addrToMask);
            uri.GetKeyValueString("route", ref routeMask);
            uri.GetKeyValueBool("routeexact", ref routeExact);
            uri.GetKeyValueString("mutcd", ref mutcdMask);
            uri.GetKeyValueBool("mutcdexact", ref mutcdExact);
        }

        /// <summary>
        /// Same result as calling the filter constructor directly.
        /// </summary>
        public static SignsSearchCriteria CreateSearchCriteria(string filter)
        {
            return new SignsSearchCriteria(filter);
        }

        public string IdMask
        {
            get { return idMask; }
        }

        public string SuppIdMask
        {
            get { return suppIdMask; }
        }

        public string AddrFromMask
        {
            get { return addrFromMask; }
        }

        public string AddrToMask
        {
            get { return addrToMask; }
        }

        public string RouteMask
        {
            get { return routeMask; }
        }

        public bool RouteExact
        {
            get { return routeExact; }
        }

        public string MutcdMask
        {
            get { return mutcdMask; }
        }

        public bool MutcdExact
        {
            get { return mutcdExact; }
        }
    }
}
