namespace QuateRio.Mobile.Common.Business
{
    /// <summary>
    /// Secondary file that represents the "Type" of reference table used for the grade.  A new type of reference table needs a corresponding enum entry here.
    /// </summary>
    public enum CommonType
    {
        /// <summary>
        /// Enum order gives the underlying values (EditableTable 0, ReferenceTable 1). Inserting a
        /// member shifts any stored values.
        /// </summary>
        EditableTable,
        ReferenceTable
    };
}
