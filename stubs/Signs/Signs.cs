// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the page's business object, a sign, and the support statics.
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// A sign (_Signs). New signs take their ID from the autonumber settings New_Signs*.
    /// </summary>
    public class Signs : SampleBusiness
    {
        private const string AutonumberKey = "New_Signs";

        private Signs()
            : base(new SignsRecordset())
        {
        }

        public static Signs NewSigns()
        {
            Signs sign = new Signs();
            sign.values["_ID"] = SampleDb.NewId(AutonumberKey);
            return sign;
        }

        public static Signs GetSigns(int oid)
        {
            return Fetch(new Signs(), oid);
        }

        public static bool Exists(int oid)
        {
            return SampleDb.Exists(new SignsRecordset(), oid);
        }

        /// <summary>
        /// Whether a sign has this ID (the Goto button's check).
        /// </summary>
        public static bool IDExists(string id)
        {
            return DatabaseUtilities.Exists("_Signs", id);
        }

        public override string CheckRules()
        {
            return ID.Trim().Length == 0 ? "Sign ID is required." : "";
        }

        /// <summary>
        /// A new sign's ID moves the autonumber counter on.
        /// </summary>
        protected override void OnSaved(bool newRecord)
        {
            if (newRecord)
            {
                new AutonumberField(AutonumberKey).IncrementNextID(ID);
            }
        }

        /// <summary>
        /// A sign put on a support takes the route and location of the support's other signs.
        /// </summary>
        public void LoadSupportRelatedFieldsFromSupport(string supportId)
        {
            int other = SampleDb.Scalar("SELECT MIN(_SignsOid) FROM _Signs WHERE _SupportID=@p0 AND _SignsOid<>@p1", supportId, Oid);
            if (other != 0)
            {
                Signs sign = GetSigns(other);
                STREETNAME = sign.STREETNAME;
                X = sign.X;
                Y = sign.Y;
            }
        }

        public string ID { get { return Text("_ID"); } set { Set("_ID", value); } }
        public string STREETNAME { get { return Text("_STREETNAME"); } set { Set("_STREETNAME", value); } }
        public string SupportID { get { return Text("_SupportID"); } set { Set("_SupportID", value); } }
        public string MUTCDCode { get { return Text("_MUTCDCode"); } set { Set("_MUTCDCode", value); } }
        public string SizeHeight { get { return Text("_SizeHeight"); } set { Set("_SizeHeight", value); } }
        public string SizeWidth { get { return Text("_SizeWidth"); } set { Set("_SizeWidth", value); } }
        public string InstallDate { get { return Text("_InstallDate"); } set { Set("_InstallDate", value); } }
        public string Condition { get { return Text("_Condition"); } set { Set("_Condition", value); } }
        public string ReplacesID { get { return Text("_ReplacesID"); } set { Set("_ReplacesID", value); } }
        public string Notes { get { return Text("_Notes"); } set { Set("_Notes", value); } }
        public double? X { get { return Number("_x"); } set { Set("_x", value); } }
        public double? Y { get { return Number("_y"); } set { Set("_y", value); } }
        public double? LocHDOP { get { return Number("_LocHDOP"); } set { Set("_LocHDOP", value); } }
        public double? LocPDOP { get { return Number("_LocPDOP"); } set { Set("_LocPDOP", value); } }
        public string LocCorrectionType { get { return Text("_LocCorrectionType"); } set { Set("_LocCorrectionType", value); } }
        public string LocReceiverType { get { return Text("_LocReceiverType"); } set { Set("_LocReceiverType", value); } }
        public string LocEstimatedAccuracy { get { return Text("_LocEstimatedAccuracy"); } set { Set("_LocEstimatedAccuracy", value); } }
        public string LocGPSDate { get { return Text("_LocGPSDate"); } set { Set("_LocGPSDate", value); } }
    }

    /// <summary>
    /// Supports (the posts signs stand on) have no table: a support is the SupportID its signs
    /// share. New support IDs come from the autonumber settings New_Supports*.
    /// </summary>
    public static class SignsSupports
    {
        public static int GetNumberOfSignsOnSupport(string supportId)
        {
            return string.IsNullOrEmpty(supportId) ? 0 : SampleDb.Scalar("SELECT COUNT(*) FROM _Signs WHERE _SupportID=@p0", supportId);
        }

        public static string NewSupportsId()
        {
            string id = SampleDb.NewId("New_Supports");
            new AutonumberField("New_Supports").IncrementNextID(id);
            return id;
        }

        public static bool IDExists(string id)
        {
            return GetNumberOfSignsOnSupport(id) > 0;
        }
    }
}
