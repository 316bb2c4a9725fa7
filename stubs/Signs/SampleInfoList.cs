// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the shared base of its read-only lists (the core's own pattern,
// VersaSearchInfoList: a CSLA ReadOnlyListBase with a sorted view).
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Csla;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// A list row: its column values and its oid (the first column).
    /// </summary>
    public abstract class SampleInfo : SampleRecord
    {
        internal string oidColumn;

        public int Oid
        {
            get { return Integer(oidColumn); }
        }
    }

    /// <summary>
    /// Rows of one table. GetInfo and GetIndex index the view last made by GetSortedList (the
    /// list's own order until then), as the search list and map screens expect.
    /// </summary>
    public abstract class SampleInfoList<TList, TInfo> : ReadOnlyListBase<TList, TInfo>
        where TList : SampleInfoList<TList, TInfo>, new()
        where TInfo : SampleInfo, new()
    {
        private IList<TInfo> view;

        /// <summary>
        /// The rows of rset's table matching where (none: all), parameters as given.
        /// </summary>
        protected static TList Load(Recordset rset, string where, params object[] args)
        {
            TList list = new TList();
            list.IsReadOnly = false;
            foreach (Dictionary<string, object> row in SampleDb.Load(rset, where, args))
            {
                TInfo info = new TInfo();
                info.values = row;
                info.oidColumn = SampleDb.OidColumn(rset);
                list.Add(info);
            }
            list.IsReadOnly = true;
            return list;
        }

        public SortedBindingList<TInfo> GetSortedList(string property, ListSortDirection direction)
        {
            SortedBindingList<TInfo> sorted = new SortedBindingList<TInfo>(this);
            sorted.ApplySort(property, direction);
            view = sorted;
            return sorted;
        }

        /// <summary>
        /// Rows whose filterProperty starts with filter (any case), sorted by sortProperty.
        /// </summary>
        public SortedBindingList<TInfo> GetSortedFilteredList(string sortProperty, ListSortDirection direction, string filterProperty, string filter)
        {
            FilteredBindingList<TInfo> filtered = new FilteredBindingList<TInfo>(this, new FilterProvider(FilterHandler.StartsWith));
            filtered.ApplyFilter(filterProperty, filter);
            SortedBindingList<TInfo> sorted = new SortedBindingList<TInfo>(filtered);
            sorted.ApplySort(sortProperty, direction);
            return sorted;
        }

        public TInfo GetInfo(int index)
        {
            IList<TInfo> rows = view ?? this;
            if (index < 0 || index >= rows.Count)
            {
                throw new MobileException(string.Format("Error trying to get index {0} from {1} which has a size of {2}", index, GetType().Name, rows.Count));
            }
            return rows[index];
        }

        /// <summary>
        /// The row's position in the view, -1 when no row has the oid.
        /// </summary>
        public int GetIndex(int oid)
        {
            IList<TInfo> rows = view ?? this;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Oid == oid)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Column headers from text and width pairs, for the lists' GetColumnHeaders.
        /// </summary>
        internal static ColumnHeader[] Headers(params object[] textAndWidth)
        {
            ColumnHeader[] headers = new ColumnHeader[textAndWidth.Length / 2];
            for (int i = 0; i < headers.Length; i++)
            {
                headers[i] = new ColumnHeader();
                headers[i].Text = (string)textAndWidth[2 * i];
                headers[i].Width = (int)textAndWidth[2 * i + 1];
            }
            return headers;
        }
    }
}
