// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the read-only lists of signs (Find, search list, map, the cgSigns
// lookup) and of a sign's child records (the edit form's grids).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    public class SignsInfo : SampleInfo
    {
        public string ID { get { return Text("_ID"); } }
        public string STREETNAME { get { return Text("_STREETNAME"); } }
        public string MUTCDCode { get { return Text("_MUTCDCode"); } }
    }

    /// <summary>
    /// Signs chosen by a where clause over _Signs columns ("" for all), as Find, the map and the
    /// supports button build it.
    /// </summary>
    public class SignsInfoList : SampleInfoList<SignsInfoList, SignsInfo>
    {
        private static readonly string[] columns = { "ID", "STREETNAME", "MUTCDCode" };
        private static AutoCompleteEngine autoComplete;

        public static SignsInfoList GetList(string where)
        {
            return Load(new SignsRecordset(), where);
        }

        public static int GetSignsCount(string where)
        {
            return SampleDb.Scalar("SELECT COUNT(*) FROM _Signs" + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where));
        }

        /// <summary>
        /// The cgSigns auto-complete list (sign IDs); its original list type gives the Goto button.
        /// </summary>
        public static IAutoCompleteList GetAutoCompleteList()
        {
            if (autoComplete == null)
            {
                autoComplete = new AutoCompleteEngine("_Signs", "_ID", typeof(SignsInfoList));
            }
            return autoComplete;
        }

        public static void ClearList()
        {
            autoComplete = null;
        }

        public static ColumnHeader[] GetColumnHeaders()
        {
            return Headers("ID", 50, "Route", 100, "MUTCD", 66);
        }

        public static List<string> GetColumnBindings()
        {
            return new List<string>(columns);
        }

        public static int GetDefaultColumnToSort()
        {
            return 0;
        }

        public static string GetSortExpression(int column)
        {
            return columns[column];
        }
    }

    public class SignsEventsInfo : SampleInfo
    {
        public bool Completed { get { return Flag("_Completed"); } }
        public string WhenStarted { get { return Text("_WhenStarted"); } }
        public string Activity { get { return Text("_Activity"); } }
    }

    public class SignsEventsInfoList : SampleInfoList<SignsEventsInfoList, SignsEventsInfo>
    {
        public static SignsEventsInfoList GetList(int parentOid)
        {
            return Load(new SignsEventsRecordset(), "_SignsOid=@p0", parentOid);
        }
    }

    public class SignsInspectionsInfo : SampleInfo
    {
        public string InspectionDate { get { return Text("_InspectionDate"); } }
        public string Rating { get { return Text("_Rating"); } }
    }

    public class SignsInspectionsInfoList : SampleInfoList<SignsInspectionsInfoList, SignsInspectionsInfo>
    {
        public static SignsInspectionsInfoList GetList(int parentOid)
        {
            return Load(new SignsInspectionsRecordset(), "_SignsOid=@p0", parentOid);
        }
    }

    public class SignsAttachmentsInfo : SampleInfo
    {
        public string Attachment { get { return Text("_Attachment"); } }
        public string Description { get { return Text("_Description"); } }
    }

    public class SignsAttachmentsInfoList : SampleInfoList<SignsAttachmentsInfoList, SignsAttachmentsInfo>
    {
        public static SignsAttachmentsInfoList GetList(int parentOid)
        {
            return Load(new SignsAttachmentsRecordset(), "_SignsOid=@p0", parentOid);
        }
    }

    public class SignsCoordinatesInfo : SampleInfo
    {
        public int OrderedId { get { return Integer("_OrderedId"); } }
        public double? X { get { return Number("_x"); } }
        public double? Y { get { return Number("_y"); } }
    }

    public class SignsCoordinatesInfoList : SampleInfoList<SignsCoordinatesInfoList, SignsCoordinatesInfo>
    {
        public static SignsCoordinatesInfoList GetList(int parentOid)
        {
            return Load(new SignsCoordinatesRecordset(), "_SignsOid=@p0", parentOid);
        }
    }

    /// <summary>
    /// A support on the support search screen: its ID, route and number of signs.
    /// </summary>
    public class SignsSupportsInfo
    {
        public string SupportID { get; internal set; }
        public string STREETNAME { get; internal set; }
        public int SignCount { get; internal set; }
    }

    public class SignsSupportsInfoList : List<SignsSupportsInfo>
    {
        /// <summary>
        /// The supports whose signs' route starts with route (any case; "" for all), by ID.
        /// </summary>
        public static SignsSupportsInfoList GetList(string route)
        {
            SignsSupportsInfoList list = new SignsSupportsInfoList();
            foreach (Dictionary<string, object> row in SampleDb.Select("SELECT _SupportID, MIN(_STREETNAME) AS STREETNAME, COUNT(*) AS SignCount FROM _Signs "
                + "WHERE _SupportID IS NOT NULL AND COALESCE(_STREETNAME, '') LIKE @p0 GROUP BY _SupportID ORDER BY _SupportID", (route ?? "").Trim() + "%"))
            {
                list.Add(new SignsSupportsInfo { SupportID = Convert.ToString(row["_SupportID"]), STREETNAME = Convert.ToString(row["STREETNAME"]), SignCount = Convert.ToInt32(row["SignCount"]) });
            }
            return list;
        }
    }
}
