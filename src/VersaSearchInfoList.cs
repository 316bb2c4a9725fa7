using System;

using System.Collections.Generic;
using System.ComponentModel;

using Csla;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data;
using Csla.Data;
using QuateRio.Mobile.Common.Business;

namespace QuateRio.Mobile.Core
{
    public class VersaSearchInfoList : ReadOnlyListBase<VersaSearchInfoList, VersaSearchInfo>
    {
        private SortedBindingList<VersaSearchInfo> sortedInfos;

        private VersaSearchInfoList() { }

        /// <summary>
        /// Factory Method to return the object loaded with app-specific data.
        /// </summary>
        /// <param name="criteria">The search method.</param>
        /// <param name="className">The class whose table is read.</param>
        /// <returns>VersaSearchInfoList - see class description for more details</returns>
        public static VersaSearchInfoList GetList(SearchMethod criteria, string className)
        {
            VersaSearchInfoList list = new VersaSearchInfoList();
            list.Fetch(criteria, className);
            return list;
        }

        private void Fetch(SearchMethod method, string className)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string sql = "";
            // The object id column is named after the class, for example "_" + "Assets" + "OID"
            // gives "_AssetsOID".
            string oidColumn = "_" + className + "OID";
            string tablename = "_" + className;
            // The Worksheets table keys its display id as _WorksheetID; every other table uses
            // _ID.
            string idColumnToReturn = (className == "Worksheets")? "_WorksheetID" : "_ID";

            // Fall back to the table name with the cg prefix
            if (!DatabaseUtilities.DoesTableExist(tablename))
            {
                // The fallback table uses the _cg prefix and a lower-case "Oid" column suffix.
                tablename = "_cg" + className;
                oidColumn = "_cg" + className + "Oid";
            }

            sql = string.Format("SELECT {0}, {1} FROM {2}", oidColumn, idColumnToReturn, tablename);

            using (SqlCeCommand command = new SqlCeCommand(sql, conn))
            {
                using (SafeDataReader reader = new SafeDataReader(command.ExecuteReader()))
                {
                    // ReadOnlyListBase blocks Add while IsReadOnly is true, so the flag is opened
                    // only while loading.
                    IsReadOnly = false;
                    while (reader.Read())
                    {
                        Add(new VersaSearchInfo(reader.GetInt32(0), reader.GetString(1)));
                    }
                    IsReadOnly = true;

                    // This also sets sortedInfos. GetInfo, GetIndex and GetCount all read that
                    // field, so they depend on this call.
                    GetSortedList(GetSortExpression(GetDefaultColumnToSort()), ListSortDirection.Ascending);
                }
            }
        }

        /// <summary>
        /// Gets a list of all the ColumnHeaders that a grid displaying this type of list should display
        /// </summary>
        /// <returns>Array of Column Headers for use in the grid</returns>
        public static ColumnHeader[] GetColumnHeaders()
        {
            // There is a single "ID" column, 216 pixels wide, matching the single entry in
            // GetColumnBindings.
            ColumnHeader[] colHeaders = new ColumnHeader[1];
            for (int i = 0; i < 1; i++)
            {
                colHeaders[i] = new ColumnHeader();
            }
            colHeaders[0].Text = "ID";
            colHeaders[0].Width = 216;
            return colHeaders;
        }

        public static int GetDefaultColumnToSort()
        {
            return 0;
        }

        /// <summary>
        /// This method will return (in the same order as the columns) the bind path for each of the columns so that the calling form
        /// can set up column databinding correctly.
        /// </summary>
        public static List<string> GetColumnBindings()
        {
            List<string> list = new List<string>();
            list.Add("Id");
            return list;
        }

        /// <summary>
        /// This method will create the appropriate sort expression for the parameter column index.
        /// </summary>
        /// <param name="sortedColumn">The column index to create the sort expression for.</param>
        /// <returns>A string representing the generated sort expression.</returns>
        public static string GetSortExpression(int sortedColumn)
        {
            string sortExpression = "Id";
            return sortExpression;
        }

        public static SearchMethod GetFilterMethod(int filterIndex)
        {
            return SearchMethod.All;
        }

        /// <summary>
        /// This method is called to get a sorted bindinglist from this list.
        /// </summary>
        /// <param name="sortedColumn">A string representing the column to sort on.</param>
        /// <param name="sortedDirection">A ListSortDirection representing the sort direction.</param>
        public SortedBindingList<VersaSearchInfo> GetSortedList(string sortedColumn, ListSortDirection sortedDirection)
        {
            // Each call replaces sortedInfos, so indexes from GetInfo and GetIndex always refer
            // to the most recently requested order.
            sortedInfos = new SortedBindingList<VersaSearchInfo>(this);
            sortedInfos.ApplySort(sortedColumn, sortedDirection);
            return sortedInfos;
        }

        /// <summary>
        /// Retrieves a VersaSearchInfo object from the sorted list using the specified zero-based index.
        /// </summary>
        /// <param name="index">A zero-based index into the sorted list.</param>
        /// <returns>The selected VersaSearchInfo object in the sorted list.</returns>
        public VersaSearchInfo GetInfo(int index)
        {
            if (index < 0)
                throw new ArgumentException("Error - invalid index");

            if (index >= sortedInfos.Count)
                throw new MobileException(String.Format("Error trying to get index {0} from VersaSearchInfoList which has a size of {1}", index, sortedInfos.Count));

            return sortedInfos[index];
        }

        /// <summary>
        /// Returns the position in the sorted view rather than the raw list, or -1 when no row has
        /// that oid.
        /// </summary>
        public int GetIndex(int oid)
        {
            int ix = 0;
            foreach (VersaSearchInfo info in sortedInfos)
            {
                if (info.Oid == oid)
                    return ix;
                ix++;
            }
            return -1;
        }

        public int GetCount()
        {
            return sortedInfos.Count;
        }
    }
}
