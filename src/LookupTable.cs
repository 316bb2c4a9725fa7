/*
 * Groups a table name, conceptual name and field name into one object whose public fields are
 * filled by the constructor.
 */
namespace QuateRio.Mobile.Core
{
    public class LookupTable
    {
        public string tableName;
        public string conceptualName;
        public string fieldName;
        
        public LookupTable(string tableName, string conceptualName, string fieldName)
        {
            this.tableName = tableName;
            this.conceptualName = conceptualName;
            this.fieldName = fieldName;
        }

    }
}
