using Csla;

namespace QuateRio.Mobile.Core
{
    public interface ISimpleLookupManager
    {
        /// <summary>
        /// Registers a lookup table under a conceptual name and the field its values fill.
        /// </summary>
        void Add(string tableName, string conceptualName, string targetFieldName);
        void Reset();

        /// <summary>
        /// Returns the records for the relevant lookup table.
        /// </summary>
        FilteredBindingList<SimpleLookupInfo> GetLookup(string lookupTable);
        LookupTable[] GetLookupTables();
        bool DoesTableExist(string tableName);
        /// <summary>
        /// Maps a registered table name back to its conceptual name.
        /// </summary>
        string GetConceptualName(string tableName);
    }
}
