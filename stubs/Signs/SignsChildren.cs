// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the business objects of a sign's child records (events,
// inspections, attachments, coordinates). ParentOid (the sign's oid) makes each one a child.
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// A record of a sign's child table, linked by _SignsOid.
    /// </summary>
    public abstract class SignsChild : SampleBusiness
    {
        protected SignsChild(Recordset rset, int parentOid)
            : base(rset)
        {
            values["_SignsOid"] = parentOid;
        }

        public int ParentOid
        {
            get { return Integer("_SignsOid"); }
        }
    }

    public class SignsEvents : SignsChild
    {
        private SignsEvents(int parentOid)
            : base(new SignsEventsRecordset(), parentOid)
        {
            values["_Completed"] = 0;
        }

        public static SignsEvents NewSignsEvents(int parentOid, string parentId)
        {
            return new SignsEvents(parentOid);
        }

        public static SignsEvents GetSignsEvents(int oid)
        {
            return Fetch(new SignsEvents(0), oid);
        }

        public static void DeleteSignsEvents(int oid)
        {
            DatabaseUtilities.DeleteRecord(new SignsEventsRecordset(), oid);
        }

        public static bool CanDelete(int oid)
        {
            return SampleDb.CanDelete(new SignsEventsRecordset(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new SignsEventsRecordset(), oid);
        }

        public bool Completed { get { return Flag("_Completed"); } set { Set("_Completed", value); } }
        public string WhenStarted { get { return Text("_WhenStarted"); } set { Set("_WhenStarted", value); } }
        public string WhenEnded { get { return Text("_WhenEnded"); } set { Set("_WhenEnded", value); } }
        public string Activity { get { return Text("_Activity"); } set { Set("_Activity", value); } }
        public string WorkOrder { get { return Text("_WorkOrder"); } set { Set("_WorkOrder", value); } }
    }

    /// <summary>
    /// An inspection. Its form edits the date and the time of _InspectionDate ("MM/dd/yy hh:mm tt")
    /// apart, as InspectionDay and InspectionTime.
    /// </summary>
    public class SignsInspections : SignsChild
    {
        private SignsInspections(int parentOid)
            : base(new SignsInspectionsRecordset(), parentOid)
        {
        }

        public static SignsInspections NewSignsInspections(int parentOid, string parentId)
        {
            return new SignsInspections(parentOid);
        }

        public static SignsInspections GetSignsInspections(int oid)
        {
            return Fetch(new SignsInspections(0), oid);
        }

        public static void DeleteSignsInspections(int oid)
        {
            DatabaseUtilities.DeleteRecord(new SignsInspectionsRecordset(), oid);
        }

        public static bool CanDelete(int oid)
        {
            return SampleDb.CanDelete(new SignsInspectionsRecordset(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new SignsInspectionsRecordset(), oid);
        }

        public string InspectionDate { get { return Text("_InspectionDate"); } set { Set("_InspectionDate", value); } }
        public string Rating { get { return Text("_Rating"); } set { Set("_Rating", value); } }

        public string InspectionDay
        {
            get { return Part(0); }
            set { SetParts(value, InspectionTime); }
        }

        public string InspectionTime
        {
            get { return Part(1); }
            set { SetParts(InspectionDay, value); }
        }

        /// <summary>
        /// The date (0) or the time (1) of InspectionDate.
        /// </summary>
        private string Part(int part)
        {
            string[] parts = InspectionDate.Split(new char[] { ' ' }, 2);
            return parts.Length > part ? parts[part] : "";
        }

        private void SetParts(string day, string time)
        {
            InspectionDate = (day + " " + time).Trim();
            OnPropertyChanged("InspectionDay");
            OnPropertyChanged("InspectionTime");
        }
    }

    /// <summary>
    /// A photo of a sign: the file name (in \Attachments\Signs\) and whether it was taken on the
    /// device (Captured, the table's captured column, which makes the sync upload the file).
    /// </summary>
    public class SignsAttachments : SignsChild
    {
        private SignsAttachments(int parentOid)
            : base(new SignsAttachmentsRecordset(), parentOid)
        {
        }

        public static SignsAttachments NewSignsAttachments(int parentOid, string parentId)
        {
            return new SignsAttachments(parentOid);
        }

        public static SignsAttachments GetSignsAttachments(int oid)
        {
            return Fetch(new SignsAttachments(0), oid);
        }

        public static void DeleteSignsAttachments(int oid)
        {
            DatabaseUtilities.DeleteRecord(new SignsAttachmentsRecordset(), oid);
        }

        public static bool CanDelete(int oid)
        {
            return SampleDb.CanDelete(new SignsAttachmentsRecordset(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new SignsAttachmentsRecordset(), oid);
        }

        public string Attachment { get { return Text("_Attachment"); } set { Set("_Attachment", value); } }
        public string FileDateTime { get { return Text("_FileDateTime"); } set { Set("_FileDateTime", value); } }
        public string Description { get { return Text("_Description"); } set { Set("_Description", value); } }
        public int Captured { get { return Integer("captured"); } set { Set("captured", value); } }
    }

    /// <summary>
    /// A vertex of a sign's line; a new one goes after the sign's last vertex.
    /// </summary>
    public class SignsCoordinates : SignsChild
    {
        private SignsCoordinates(int parentOid)
            : base(new SignsCoordinatesRecordset(), parentOid)
        {
        }

        public static SignsCoordinates NewSignsCoordinates(int parentOid, string parentId)
        {
            SignsCoordinates vertex = new SignsCoordinates(parentOid);
            vertex.values["_OrderedId"] = SampleDb.Scalar("SELECT MAX(_OrderedId) FROM _Signs_cgCoordinates WHERE _SignsOid=@p0", parentOid) + 1;
            vertex.values["_BreakFollows"] = 0;
            return vertex;
        }

        public static SignsCoordinates GetSignsCoordinates(int oid)
        {
            return Fetch(new SignsCoordinates(0), oid);
        }

        public static void DeleteSignsCoordinates(int oid)
        {
            DatabaseUtilities.DeleteRecord(new SignsCoordinatesRecordset(), oid);
        }

        public static bool CanDelete(int oid)
        {
            return SampleDb.CanDelete(new SignsCoordinatesRecordset(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new SignsCoordinatesRecordset(), oid);
        }

        public int? OrderedId { get { return Integer("_OrderedId"); } set { Set("_OrderedId", value); } }
        public double? X { get { return Number("_x"); } set { Set("_x", value); } }
        public double? Y { get { return Number("_y"); } set { Set("_y", value); } }
        public bool BreakFollows { get { return Flag("_BreakFollows"); } set { Set("_BreakFollows", value); } }
    }
}
