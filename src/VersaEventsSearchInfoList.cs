/*
 * A read-only CSLA list of event search rows loaded from SQL Server CE. Fetch joins a page's table
 * with its "_cgEvents" table, filters the join by SearchMethod, and adds one info object per row.
 * The static helpers describe how the list is shown: column headers, property bindings, sort
 * expressions and the mapping from filter index to method. GetInfo, GetIndex and GetCount work on
 * the view built by GetSortedList, so GetSortedList must be called first. Until then they return
 * null, -1 and 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Xml.Serialization;

using Csla;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
    public class VersaEventsSearchInfoList : ReadOnlyListBase<VersaEventsSearchInfoList, VersaEventsSearchInfo>
    {
        /// <summary>
        /// Set only by GetSortedList. Each call replaces it, so indexes from an earlier view no
        /// longer apply.
        /// </summary>
        private SortedBindingList<VersaEventsSearchInfo> sortedEvents = null;

        #region Factory Methods
        private VersaEventsSearchInfoList()
        {
        }

        /// <summary>
        /// Every failure while loading, including SQL errors, is rethrown as a MobileException that
        /// keeps the original as its inner exception.
        /// </summary>
        public static VersaEventsSearchInfoList GetList( SearchMethod method, string pageName )
        {
            try
            {
                VersaEventsSearchInfoList list = new VersaEventsSearchInfoList();
                list.Fetch( method, pageName );
                return list;
            }
            catch ( Exception exp )
            {
                throw new MobileException( "Unable to retrieve list of events.", exp );
            }
        }

        /// <summary>
        /// Load a VersaEventsSearchInfoList object from the database.
        /// </summary>
        private void Fetch( SearchMethod method, string pageName )
        {
            // The connection comes from DbaseConnManager. Only the command and reader created here
            // are disposed.
            SqlCeConnection cn = DbaseConnManager.GetConnection();
            string sql = "";
            string tablePrefix = "_" + pageName;
            string colPrefix = "_" + pageName;

            // Prefers the table "_" + pageName and falls back to "_cg" + pageName when that table
            // does not exist. For example, page "Signs" uses _Signs joined with _Signs_cgEvents on
            // _SignsOid, or else _cgSigns joined with _cgSigns_cgEvents on _cgSignsOid.
            if ( DatabaseUtilities.DoesTableExist( tablePrefix ) == false )
            {
                tablePrefix = "_cg" + pageName;
                colPrefix = "_cg" + pageName;
            }
            // All four queries select the same seven columns: event oid, page oid, completed,
            // start time, street name, activity and ID. They differ only in the WHERE clause: not
            // completed, completed, completed and inserted or updated, or no filter.
            switch ( method )
            {
                case SearchMethod.Incomplete:
                    sql = string.Format( "SELECT {0}._cgEventsOid, {0}." + colPrefix + "Oid, {0}._Completed, {0}._WhenStarted, {1}._STREETNAME, {0}._Activity, {1}._ID FROM " +
                        "{1} INNER JOIN {0} ON {1}." + colPrefix + "Oid = {0}." + colPrefix + "Oid WHERE ({0}._completed = 0)", tablePrefix + "_cgEvents", tablePrefix );
                    break;

                case SearchMethod.Completed:
                    sql = string.Format( "SELECT {0}._cgEventsOid, {0}." + colPrefix + "Oid, {0}._Completed, {0}._WhenStarted, {1}._STREETNAME, {0}._Activity, {1}._ID FROM " +
                        "{1} INNER JOIN {0} ON {1}." + colPrefix + "Oid = {0}." + colPrefix + "Oid WHERE ({0}._completed = 1)", tablePrefix + "_cgEvents", tablePrefix );
                    break;

                case SearchMethod.CompletedSinceLastSync:
                    sql = string.Format("SELECT {0}._cgEventsOid, {0}." + colPrefix + "Oid, {0}._Completed, {0}._WhenStarted, {1}._STREETNAME, {0}._Activity, {1}._ID FROM " +
                        "{1} INNER JOIN {0} ON {1}." + colPrefix + "Oid = {0}." + colPrefix + "Oid WHERE (({0}._completed = 1) AND (({0}.inserted = 1) OR ({0}.updated = 1)))", tablePrefix + "_cgEvents", tablePrefix);
                    break;

                default:
                    sql = string.Format("SELECT {0}._cgEventsOid, {0}." + colPrefix + "Oid, {0}._Completed, {0}._WhenStarted, {1}._STREETNAME, {0}._Activity, {1}._ID FROM " +
                        "{1} INNER JOIN {0} ON {1}." + colPrefix + "Oid = {0}." + colPrefix + "Oid", tablePrefix + "_cgEvents", tablePrefix );
                    break;
            }

            SqlCeCommand cmd = new SqlCeCommand(sql, cn);
            try
            {
                SafeDataReader dr = new SafeDataReader( cmd.ExecuteReader() );
                try
                {
                    // The list is opened only while rows are added and is closed again afterwards.
                    // If a row throws, the list is left writable, but GetList then fails anyway.
                    IsReadOnly = false;
                    while ( dr.Read() )
                    {
                        // The reader's column order must match the SELECT order: three integers
                        // followed by four strings.
                        Add( new VersaEventsSearchInfo( dr.GetInt32( 0 ),
                             dr.GetInt32( 1 ),
                             dr.GetInt32( 2 ),
                             dr.GetString( 3 ),
                             dr.GetString( 4 ),
                             dr.GetString( 5 ),
                             dr.GetString( 6 ) ) );
                    }
                    IsReadOnly = true;
                }
                finally
                {
                    if ( dr != null )
                    {
                        dr.Dispose();
                    }
                }
            }
            finally
            {
                if ( cmd != null )
                {
                    cmd.Dispose();
                }
            }
        }

        public static ColumnHeader[] GetColumnHeaders()
        {
            // Five headers, in the same order as GetColumnBindings, with widths totalling 319 px.
            ColumnHeader[] colHeaders = new ColumnHeader[ 5 ];
            for ( int hCnt = 0; hCnt < 5; hCnt++ )
            {
                colHeaders[ hCnt ] = new ColumnHeader();
            }

            colHeaders[ 0 ].Text = "X"; colHeaders[ 0 ].Width = 20;
            colHeaders[ 1 ].Text = "Date"; colHeaders[ 1 ].Width = 48;													                                    // Date
            colHeaders[ 2 ].Text = "Route *"; colHeaders[ 2 ].Width = 120;                                                                  // Route *
            colHeaders[ 3 ].Text = "Activity"; colHeaders[ 3 ].Width = 90;                                                                  // Activity
            colHeaders[ 4 ].Text = "ID"; colHeaders[ 4 ].Width = 41;																        // ID

            return colHeaders;
        }

        public static int GetDefaultColumnToSort()
        {
            // Column 2 is the Route column.
            return 2;
        }

        public static List<string> GetColumnBindings()
        {
            List<string> bindings = new List<string>();
            bindings.Add( "Completed" );
            bindings.Add( "Date" );
            bindings.Add( "Route" );
            bindings.Add( "Activity" );
            bindings.Add( "Id" );

            return bindings;
        }

        public static string GetSortExpression(int sortedColumn)
        {
            string sortExpr = string.Empty;

            // Maps a column index to the property the sort uses. For example, 3 gives
            // "SortActivity". Index 2 (Route) and any unknown index fall to "SortDriveBy".
            switch (sortedColumn)
            {
                case 0:
                    sortExpr = "SortCompleted";
                    break;

                case 1:
                    sortExpr = "SortDate";
                    break;

                case 3:
                    sortExpr = "SortActivity";
                    break;

                case 4:
                    sortExpr = "SortId";
                    break;

                default:
                    sortExpr = "SortDriveBy";
                    break;
            }

            return sortExpr;
        }

        public static SearchMethod GetFilterMethod( int filterIndex )
        {
            // Maps a filter index to a search method: 0 incomplete, 1 completed since last sync, 2
            // completed, and any other index all events.
            switch (filterIndex)
            {
                case 0: return SearchMethod.Incomplete;
                case 1: return SearchMethod.CompletedSinceLastSync;
                case 2: return SearchMethod.Completed;
                default: return SearchMethod.All;
            }
        }

        public SortedBindingList<VersaEventsSearchInfo> GetSortedList( string sortedColumn, ListSortDirection sortedDirection )
        {
            // The sorted view wraps this list rather than copying it, and it becomes the view that
            // GetInfo, GetIndex and GetCount read.
            sortedEvents = new SortedBindingList<VersaEventsSearchInfo>( this );
            sortedEvents.ApplySort( sortedColumn, sortedDirection );
            return sortedEvents;
        }

        public VersaEventsSearchInfo GetInfo( int index )
        {
            // A negative index throws at once; an index past the end throws only when a sorted
            // view exists. For example, with 5 rows index 5 throws, and before any sort every
            // non-negative index returns null.
            if ( index < 0 )
            {
                throw new ArgumentException("Error - invalid index");
            }

            if ( sortedEvents == null)
            {
                return null;
            }
            else
            {
                if ( index >= sortedEvents.Count )
                {
                    throw new MobileException( String.Format( "Error trying to get index {0} from VersaEventsSearchInfoList which has a size of {1}", index, sortedEvents.Count ) );
                }
                else
                {
                    return sortedEvents[ index ];
                }
            }
        }

        public int GetIndex( int oid )
        {
            if ( sortedEvents == null )
            {
                return -1;
            }

            int index = 0;
            // A linear scan in sorted order that returns the position of the first row whose Oid
            // matches, or -1.
            foreach ( VersaEventsSearchInfo item in sortedEvents )
            {
                if ( item.Oid == oid )
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        public int GetCount()
        {
            // Reports the size of the sorted view, not of the loaded list, so the result is 0
            // until GetSortedList has been called.
            if ( sortedEvents == null)
            {
                return 0;
            }
            else
            {
                return sortedEvents.Count;
            }
        }
    }
    #endregion
}
