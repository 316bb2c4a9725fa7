namespace QuateRio.Mobile.Core
{
    using System;

    /// <summary>
    /// This is the criteria object which is used to filter a work orders list.
    /// </summary>
    public class WorkOrdersSearchCriteria
    {
        #region private members
        /// <summary>
        /// Flag to match the route exactly or not.
        /// </summary>
        private bool routeExact = false;

        /// <summary>
        /// Flag to match the issue exactly or not.
        /// </summary>
        private bool issueExact = false;

        /// <summary>
        /// Flag to match the assigned to exact or not.
        /// </summary>
        private bool assignedToExact = false;

        /// <summary>
        /// Flag to match the activity exact or not.
        /// </summary>
        private bool activityExact = false;

        /// <summary>
        /// The work order id filter string.
        /// </summary>
        private string idMask = String.Empty;

        /// <summary>
        /// The work order from address filter string.
        /// </summary>
        private string addrFromMask = String.Empty;

        /// <summary>
        /// The work order to address filter string.
        /// </summary>
        private string addrToMask = String.Empty;

        /// <summary>
        /// The work order route filter string.
        /// </summary>
        private string routeMask = String.Empty;

        /// <summary>
        /// The work order issue filter string.
        /// </summary>
        private string issueMask = String.Empty;

        /// <summary>
        /// The work order assigned to filter string.
        /// </summary>
        private string assignedToMask = String.Empty;

        /// <summary>
        /// The work order activity filter string.
        /// </summary>
        private string activityMask = String.Empty;
        #endregion

        #region constructor
        /// <summary>
        /// This is the constructor to create the filter criteria.
        /// </summary>
        /// <param name="idMask">The searh work order id string.</param>
        /// <param name="addrFromMask">The search work order from address string.</param>
        /// <param name="addrToMask">The search work order to address string.</param>
        /// <param name="routeMask">The search work order route string.</param>
        /// <param name="issueMask">The search work order issue string.</param>
        /// <param name="assignedToMask">The search work order assigned to string.</param>
        /// <param name="activityMask">The search work order activity string.</param>
        public WorkOrdersSearchCriteria(
            string idMask,
            string addrFromMask,
            string addrToMask,
            string routeMask,
            bool routeExact,
            string issueMask, 
            bool issueExact,
            string assignedToMask,
            bool assignedToExact,
            string activityMask,
            bool activityExact)
        {
            // initialize all of the filter masks.
            this.idMask = idMask;
            // Parameters are stored as passed; a null mask replaces the String.Empty default and
            // stays null.
            this.addrFromMask = addrFromMask;
            this.addrToMask = addrToMask;
            this.routeMask = routeMask;
            this.routeExact = routeExact;
            this.issueMask = issueMask;
            this.issueExact = issueExact;
            this.assignedToMask = assignedToMask;
            this.assignedToExact = assignedToExact;
            this.activityMask = activityMask;
            this.activityExact = activityExact; 
        }

        /// <summary>
        /// This is the empty (default) constructor.
        /// </summary>
        public WorkOrdersSearchCriteria()
        {
        }

        /// <summary>
        /// Create a search criteria using the filter string from the URI.
        /// </summary>
        /// <param name="filter">The URI filter string.</param>
        public WorkOrdersSearchCriteria(string filter)
        {
            // The key names below must match the ones the serialized filter is written with, e.g.
            // "addfrom" for AddrFromMask; a renamed key is no longer read.
            URI oURI = new URI(filter);
            
            // look for and assign the filter properties by key value from the URI.
            oURI.GetKeyValueString("id", ref this.idMask);
            // Each field is passed by ref, so GetKeyValueString writes straight into the field
            // that already holds its String.Empty or false default.
            oURI.GetKeyValueString("addfrom", ref this.addrFromMask);
            oURI.GetKeyValueString("addto", ref this.addrToMask);
            oURI.GetKeyValueString("route", ref this.routeMask);
            // Only route, issue, assigned-to and activity carry an exact-match flag; the id and
            // address masks have none.
            oURI.GetKeyValueBool("routeexact", ref this.routeExact);
            oURI.GetKeyValueString("issue", ref this.issueMask);
            oURI.GetKeyValueBool("issueexact", ref this.issueExact);
            oURI.GetKeyValueString("assignedto", ref this.assignedToMask);
            oURI.GetKeyValueBool("assignedtoexact", ref this.assignedToExact);
            oURI.GetKeyValueString("activity", ref this.activityMask);
            oURI.GetKeyValueBool("activityexact", ref this.activityExact);
        }
        #endregion

        #region public accessors
        /// <summary>
        /// The work order id filter string.
        /// </summary>
        public string IdMask
        {
            // No member of this class changes a field after construction, so every getter returns
            // the value the constructor set.
            get { return this.idMask; }
        }

        /// <summary>
        /// The work order from address filter string.
        /// </summary>
        public string AddrFromMask
        {
            get { return this.addrFromMask; }
        }

        /// <summary>
        /// The work order to address filter string.
        /// </summary>
        public string AddrToMask
        {
            get { return this.addrToMask; }
        }

        /// <summary>
        /// The work order route filter string.
        /// </summary>
        public string RouteMask
        {
            get { return this.routeMask; }
        }

        /// <summary>
        /// The work order route filter exact match flag.
        /// </summary>
        public bool RouteExact
        {
            // This flag is read alongside RouteMask; on its own it filters nothing.
            get { return this.routeExact; }
        }

        /// <summary>
        /// The work order issue filter string.
        /// </summary>
        public string IssueMask
        {
            get { return this.issueMask; }
        }

        /// <summary>
        /// The work order issue filter exact match flag.
        /// </summary>
        public bool IssueExact
        {
            get { return this.issueExact; }
        }

        /// <summary>
        /// The work order assigned to filter string.
        /// </summary>
        public string AssignedToMask
        {
            get { return this.assignedToMask; }
        }

        /// <summary>
        /// The work order assigned to filter exact match flag.
        /// </summary>
        public bool AssignedToExact
        {
            get { return this.assignedToExact; }
        }

        /// <summary>
        /// The work order activity filter string.
        /// </summary>
        public string ActivityMask
        {
            get { return this.activityMask; }
        }

        /// <summary>
        /// The work order activity filter exact match flag.
        /// </summary>
        public bool ActivityExact
        {
            get { return this.activityExact; }
        }
        #endregion
        #region static methods
        /// <summary>
        /// This static factory method creates a searchCriteria object using the provided serialized filter strings.
        /// </summary>
        /// <param name="filter">The serialized work order search criteria with all search string filters.</param>
        /// <returns></returns>
        public static WorkOrdersSearchCriteria CreateSearchCriteria(string filter)
        {
            // This gives the same result as calling the string constructor directly.
            return new WorkOrdersSearchCriteria(filter);
        }
        #endregion
    } // end work order search criteria class
} // end namespace
