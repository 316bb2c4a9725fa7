/*
 * Kinds of recordset, from editable and reference tables to geo-connected linear.
 */
namespace QuateRio.Mobile.Core
{
    public enum RecordsetType { EditableTable, ReferenceTable, RsetLookupTable, RatesTable, EditableGroup, AttachmentsTable, EditableRsetLookupTable, GeoConnectedLinear };
}
