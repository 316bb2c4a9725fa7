/*
 * Registers lookup tables under a name, with a conceptual name and a target field, and serves each
 * lookup type's values from the SimpleLookup table of the device database. GetLookup reads and
 * sorts the rows on the first request for a type, then hands back the same cached list until
 * Reset. DoesTableExist and GetConceptualName both search the registrations through Find.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using Csla;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Registrations stay for the program's life; the value lists are cached until Reset.
    /// </summary>
    public class SimpleLookupManager : ISimpleLookupManager
    {
        /// <summary>
        /// Registrations in the order they were added; GetLookupTables returns them in that order.
        /// </summary>
        private readonly List<LookupTable> tables = new List<LookupTable>();
        /// <summary>
        /// Keyed by the exact string passed to GetLookup. Every caller gets the same list instance
        /// for a key until Reset.
        /// </summary>
        private readonly Dictionary<string, FilteredBindingList<SimpleLookupInfo>> lists = new Dictionary<string, FilteredBindingList<SimpleLookupInfo>>();

        /// <summary>
        /// A second registration of the same table replaces the first.
        /// </summary>
        public void Add(string tableName, string conceptualName, string targetFieldName)
        {
            // The replacement is appended, so a re-registered table moves to the end of
            // GetLookupTables' order.
            tables.RemoveAll(delegate(LookupTable t) { return t.tableName == tableName; });
            tables.Add(new LookupTable(tableName, conceptualName, targetFieldName));
        }

        public void Reset()
        {
            // The next GetLookup for any type queries the database again.
            lists.Clear();
        }

        /// <summary>
        /// The values of one LookupType, sorted with String.Compare, the order that
        /// SimpleLookup.AutoComplete's binary search assumes.
        /// </summary>
        public FilteredBindingList<SimpleLookupInfo> GetLookup(string lookupTable)
        {
            FilteredBindingList<SimpleLookupInfo> list;
            // A type with no rows is cached as an empty list, so it is not queried again until
            // Reset.
            if (lists.TryGetValue(lookupTable, out list))
                return list;

            List<SimpleLookupInfo> items = new List<SimpleLookupInfo>();
            // Only the command and the reader are disposed here; the connection itself is not
            // closed.
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmd = new SqlCeCommand("SELECT LookupType, ValueText FROM SimpleLookup WHERE LookupType = @lookupType", conn))
            {
                // The lookup type is passed as a parameter, so its text is never part of the SQL.
                cmd.Parameters.AddWithValue("@lookupType", lookupTable);
                using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                {
                    while (reader.Read())
                        items.Add(new SimpleLookupInfo(reader.GetString(0), reader.GetString(1)));
                }
            }
            // String.Compare uses the current culture rather than ordinal order, so case does not
            // split the list: "b", "A", "a" sorts to "a", "A", "b", not "A", "a", "b".
            items.Sort(delegate(SimpleLookupInfo a, SimpleLookupInfo b) { return String.Compare(a.ValueText, b.ValueText); });

            // Filtering uses StartsWith on the already sorted items.
            list = new FilteredBindingList<SimpleLookupInfo>(items, new FilterProvider(FilterHandler.StartsWith));
            lists[lookupTable] = list;
            return list;
        }

        public LookupTable[] GetLookupTables()
        {
            // A copy, so callers cannot add to or remove from the registrations.
            return tables.ToArray();
        }

        public bool DoesTableExist(string tableName)
        {
            return Find(tableName) != null;
        }

        /// <summary>
        /// Empty when the table is not registered.
        /// </summary>
        public string GetConceptualName(string tableName)
        {
            LookupTable table = Find(tableName);
            return (table == null) ? string.Empty : table.conceptualName;
        }

        private LookupTable Find(string tableName)
        {
            // Exact, case-sensitive match; because Add removes earlier entries, at most one entry
            // can match.
            return tables.Find(delegate(LookupTable t) { return t.tableName == tableName; });
        }
    }
}
