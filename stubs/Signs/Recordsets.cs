// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the recordsets, i.e. the tables (the field order is the
// download's wire order and the DatabaseBuilder's column order).
using System.Collections.Generic;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// A recordset given by its table name, display name, type and fields.
    /// </summary>
    public abstract class SampleRecordset : Recordset
    {
        private readonly string rsetName, conceptualName;
        private readonly RecordsetType type;
        private readonly FieldDefinition[] fields;

        protected SampleRecordset(string rsetName, string conceptualName, RecordsetType type, params FieldDefinition[] fields)
        {
            this.rsetName = rsetName;
            this.conceptualName = conceptualName;
            this.type = type;
            this.fields = fields;
        }

        public override string GetRsetName()
        {
            return rsetName;
        }

        public override string GetConceptualName()
        {
            return conceptualName;
        }

        public override RecordsetType GetRecordsetType()
        {
            return type;
        }

        public override List<FieldDefinition> GetFields()
        {
            return new List<FieldDefinition>(fields);
        }

        /// <summary>
        /// A child table's link to its sign, which also orders the upload after _Signs.
        /// </summary>
        protected static FieldDefinition ParentLink()
        {
            return new FieldDefinition("SignsOid", "Integer", "", "", "_Signs", "_SignsOid");
        }

        protected static FieldDefinition Field(string navUID, string mobileType, string navType, string friendlyName)
        {
            return new FieldDefinition(navUID, mobileType, navType, friendlyName, "");
        }
    }

    /// <summary>
    /// The page: _Signs. The sign's ID is field 1; the location fields have no friendly name, so
    /// Find does not offer them.
    /// </summary>
    public class SignsRecordset : SampleRecordset
    {
        public SignsRecordset()
            : base("_Signs", "Signs", RecordsetType.EditableTable,
                new FieldDefinition("SignsOid", "Integer"),
                Field("ID", "String", "text", "Sign ID"),
                new FieldDefinition("STREETNAME", "String", "lookup", "Route", "cgRoutes"),
                new FieldDefinition("SupportID", "String", "lookup", "Support", "cgSupports"),
                new FieldDefinition("MUTCDCode", "String", "lookup", "MUTCD", "cgMUTCDCodes"),
                Field("SizeHeight", "String", "text", "Height"),
                Field("SizeWidth", "String", "text", "Width"),
                Field("InstallDate", "String", "date", "Installed"),
                new FieldDefinition("Condition", "String", "lookup", "Condition", "cgSignConditions"),
                // The ID of another sign: it follows when the server renumbers that sign.
                new FieldDefinition("ReplacesID", "String", "lookup", "Replaces", "cgSigns") { ReferencedTable = "_Signs", ReferencedField = "_ID" },
                Field("Notes", "Memo", "text", "Notes"),
                new FieldDefinition("x", "Double"),
                new FieldDefinition("y", "Double"),
                new FieldDefinition("LocHDOP", "Double"),
                new FieldDefinition("LocPDOP", "Double"),
                new FieldDefinition("LocCorrectionType", "String"),
                new FieldDefinition("LocReceiverType", "String"),
                new FieldDefinition("LocEstimatedAccuracy", "String"),
                new FieldDefinition("LocGPSDate", "String"))
        {
        }

        public override bool IsTopLevel()
        {
            return true;
        }

        public override List<Recordset> GetChildRsets()
        {
            return new List<Recordset> { new SignsEventsRecordset(), new SignsInspectionsRecordset(), new SignsAttachmentsRecordset(), new SignsCoordinatesRecordset() };
        }
    }

    public class SignsEventsRecordset : SampleRecordset
    {
        public SignsEventsRecordset()
            : base("_Signs_cgEvents", "Events", RecordsetType.EditableTable,
                new FieldDefinition("cgEventsOid", "Integer"),
                ParentLink(),
                Field("Completed", "Integer", "yn", "Completed"),
                Field("WhenStarted", "String", "date", "Started"),
                Field("WhenEnded", "String", "date", "Ended"),
                Field("Activity", "String", "text", "Activity"),
                new FieldDefinition("WorkOrder", "String"))
        {
        }
    }

    public class SignsInspectionsRecordset : SampleRecordset
    {
        public SignsInspectionsRecordset()
            : base("_Signs_cgInspections", "Inspections", RecordsetType.EditableTable,
                new FieldDefinition("cgInspectionsOid", "Integer"),
                ParentLink(),
                Field("InspectionDate", "String", "date", ""),
                Field("Rating", "String", "text", ""))
        {
        }
    }

    /// <summary>
    /// Photos of a sign; the sync moves their files (AttachmentsTable).
    /// </summary>
    public class SignsAttachmentsRecordset : SampleRecordset
    {
        public SignsAttachmentsRecordset()
            : base("_Signs_cgAttachments", "Attachments", RecordsetType.AttachmentsTable,
                new FieldDefinition("cgAttachmentsOid", "Integer"),
                ParentLink(),
                new FieldDefinition("Attachment", "String"),
                new FieldDefinition("FileDateTime", "String"),
                Field("Description", "String", "text", ""))
        {
        }
    }

    /// <summary>
    /// The vertices of a sign's line, in _OrderedId order.
    /// </summary>
    public class SignsCoordinatesRecordset : SampleRecordset
    {
        public SignsCoordinatesRecordset()
            : base("_Signs_cgCoordinates", "Coordinates", RecordsetType.EditableTable,
                new FieldDefinition("cgCoordinatesOid", "Integer"),
                ParentLink(),
                new FieldDefinition("OrderedId", "Integer"),
                new FieldDefinition("x", "Double"),
                new FieldDefinition("y", "Double"),
                new FieldDefinition("BreakFollows", "Integer"))
        {
        }
    }

    /// <summary>
    /// The MUTCD sign codes, a library table the sync downloads (ReferenceTable, in no packet).
    /// </summary>
    public class MUTCDCodesRecordset : SampleRecordset
    {
        public MUTCDCodesRecordset()
            : base("_cgMUTCDCodes", "MUTCD Codes", RecordsetType.ReferenceTable,
                new FieldDefinition("cgMUTCDCodesOid", "Integer"),
                new FieldDefinition("ID", "String"),
                new FieldDefinition("Description", "String"),
                new FieldDefinition("Attachment", "String"),
                new FieldDefinition("Height", "String"),
                new FieldDefinition("Width", "String"))
        {
        }
    }
}
