/*
 * Reads a page's inspections from a SQL Server CE database into a read-only CSLA list through the
 * GetList factory, which turns any failure into a MobileException. Static helpers give the list
 * view its headers, property bindings, default sort column, sort properties and filter mapping,
 * and these must stay in the same column order. GetSortedList stores a sorted view of the list,
 * and GetInfo and GetIndex read only that view, so they must be called after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;

using Csla;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Read-only list of a page's inspections (table _P_cgInspections, or _cgP_cgInspections) joined
    /// to their parent record for its route and ID. Inspections have no completed flag, so the only
    /// filter is "changed since the last sync"; every other method lists them all.
    /// </summary>
    public class VersaInspectionsSearchInfoList : ReadOnlyListBase<VersaInspectionsSearchInfoList, VersaInspectionsSearchInfo>
    {
        /// <summary>
        /// Null until GetSortedList runs; until then GetInfo returns null and GetIndex returns -1.
        /// </summary>
        private SortedBindingList<VersaInspectionsSearchInfo> sortedInspections = null;

        /// <summary>
        /// Private, so lists are built only through GetList.
        /// </summary>
        private VersaInspectionsSearchInfoList()
        {
        }

        public static VersaInspectionsSearchInfoList GetList(SearchMethod method, string pageName)
        {
            try
            {
                VersaInspectionsSearchInfoList list = new VersaInspectionsSearchInfoList();
                list.Fetch(method, pageName);
                return list;
            }
            catch (Exception exp)
            {
                // A missing table, a bad column or a read error all surface as this message, with
                // the cause as the inner exception.
                throw new MobileException("Unable to retrieve list of inspections.", exp);
            }
        }

        private void Fetch(SearchMethod method, string pageName)
        {
            // For pageName "Signs": parent is "_Signs" if that table exists, otherwise "_cgSigns",
            // and child becomes "_Signs_cgInspections" or "_cgSigns_cgInspections".
            string parent = "_" + pageName;
            if (!DatabaseUtilities.DoesTableExist(parent))
                parent = "_cg" + pageName;
            string child = parent + "_cgInspections";

            // Column order matches the ordinal reads below: inspection oid, parent oid, date, route, ID.
            string sql = string.Format("SELECT {0}._cgInspectionsOid, {0}.{1}Oid, {0}._InspectionDate, {1}._STREETNAME, {1}._ID FROM " +
                "{1} INNER JOIN {0} ON {1}.{1}Oid = {0}.{1}Oid", child, parent);
            // Every other method runs the query with no WHERE clause.
            if (method == SearchMethod.CompletedSinceLastSync)
                sql += string.Format(" WHERE (({0}.inserted = 1) OR ({0}.updated = 1))", child);

            using (SqlCeCommand cmd = new SqlCeCommand(sql, DbaseConnManager.GetConnection()))
            {
                using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                {
                    // Add is allowed only while the list is writable; the flag is set back once
                    // all rows are loaded.
                    IsReadOnly = false;
                    while (dr.Read())
                    {
                        // Columns are read by ordinal, so the SELECT order above must not change.
                        Add(new VersaInspectionsSearchInfo(dr.GetInt32(0), dr.GetInt32(1), dr.GetString(2), dr.GetString(3), dr.GetString(4)));
                    }
                    IsReadOnly = true;
                }
            }
        }

        public static ColumnHeader[] GetColumnHeaders()
        {
            ColumnHeader[] colHeaders = new ColumnHeader[3];
            for (int i = 0; i < 3; i++)
                colHeaders[i] = new ColumnHeader();

            // Header order must match GetColumnBindings and the sort expression indexes.
            colHeaders[0].Text = "Date"; colHeaders[0].Width = 48;
            colHeaders[1].Text = "Route *"; colHeaders[1].Width = 129;
            colHeaders[2].Text = "ID"; colHeaders[2].Width = 41;
            return colHeaders;
        }

        /// <summary>
        /// Index 1 is the Route column.
        /// </summary>
        public static int GetDefaultColumnToSort()
        {
            // Index 1 maps to "SortDriveBy" in GetSortExpression.
            return 1;
        }

        public static List<string> GetColumnBindings()
        {
            List<string> bindings = new List<string>();
            bindings.Add("Date");
            bindings.Add("Route");
            bindings.Add("Id");
            return bindings;
        }

        public static string GetSortExpression(int sortedColumn)
        {
            // Index 1 and any unknown index both fall to the default, "SortDriveBy".
            switch (sortedColumn)
            {
                case 0:
                    return "SortDate";
                case 2:
                    return "SortId";
                default:
                    return "SortDriveBy";
            }
        }

        /// <summary>
        /// The filter picker offers Incomplete, Completed since sync, Completed, All; only index 1
        /// narrows the list.
        /// </summary>
        public static SearchMethod GetFilterMethod(int filterIndex)
        {
            // Indexes 0, 2 and 3 all give SearchMethod.All.
            return (filterIndex == 1) ? SearchMethod.CompletedSinceLastSync : SearchMethod.All;
        }

        public SortedBindingList<VersaInspectionsSearchInfo> GetSortedList(string sortedColumn, ListSortDirection sortedDirection)
        {
            // A new sorted view over this list is built on each call and replaces the one GetInfo
            // and GetIndex read.
            sortedInspections = new SortedBindingList<VersaInspectionsSearchInfo>(this);
            sortedInspections.ApplySort(sortedColumn, sortedDirection);
            return sortedInspections;
        }

        public VersaInspectionsSearchInfo GetInfo(int index)
        {
            if (index < 0)
                throw new ArgumentException("Error - invalid index");
            if (sortedInspections == null)
                return null;
            // The message reports the requested index and the size of the sorted view.
            if (index >= sortedInspections.Count)
                throw new MobileException(String.Format("Error trying to get index {0} from VersaInspectionsSearchInfoList which has a size of {1}", index, sortedInspections.Count));
            return sortedInspections[index];
        }

        /// <summary>
        /// Position in the sorted view; -1 when not found.
        /// </summary>
        public int GetIndex(int oid)
        {
            if (sortedInspections == null)
                return -1;
            // Linear scan of the sorted view; the first item with a matching Oid wins.
            int index = 0;
            foreach (VersaInspectionsSearchInfo item in sortedInspections)
            {
                if (item.Oid == oid)
                    return index;
                index++;
            }
            return -1;
        }
    }
}
