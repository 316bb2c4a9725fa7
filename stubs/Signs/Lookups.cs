// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: its lookup lists, the MUTCD codes (a reference table with a
// picture per code) and the routes (a SimpleLookup).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// A MUTCD code: its picture file (in \system\mutcd\) and a sign's default sizes.
    /// </summary>
    public class MUTCDCodesInfo : SampleInfo
    {
        public string ID { get { return Text("_ID"); } }
        public string Description { get { return Text("_Description"); } }
        public string Attachment { get { return Text("_Attachment"); } }
        public string Height { get { return Text("_Height"); } }
        public string Width { get { return Text("_Width"); } }
    }

    /// <summary>
    /// All MUTCD codes, read once and kept until ClearList (after a sync).
    /// </summary>
    public class MUTCDCodesInfoList : SampleInfoList<MUTCDCodesInfoList, MUTCDCodesInfo>, IAutoCompleteList
    {
        private static readonly string[] columns = { "ID", "Description" };
        private static MUTCDCodesInfoList list;

        public static MUTCDCodesInfoList GetList()
        {
            if (list == null)
            {
                list = Load(new MUTCDCodesRecordset(), null);
            }
            return list;
        }

        public static void ClearList()
        {
            list = null;
        }

        /// <summary>
        /// The code's row (any case), or null.
        /// </summary>
        public MUTCDCodesInfo Find(string code)
        {
            foreach (MUTCDCodesInfo info in this)
            {
                if (string.Equals(info.ID, code, StringComparison.OrdinalIgnoreCase))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Completes value to the first code (in order) that starts with it, any case.
        /// </summary>
        public bool AutoComplete(ref string value)
        {
            string found = null;
            foreach (MUTCDCodesInfo info in this)
            {
                if (info.ID.StartsWith(value, StringComparison.OrdinalIgnoreCase)
                    && (found == null || string.Compare(info.ID, found, StringComparison.OrdinalIgnoreCase) < 0))
                {
                    found = info.ID;
                }
            }
            if (found == null)
            {
                return false;
            }
            value = found;
            return true;
        }

        public static ColumnHeader[] GetColumnHeaders()
        {
            return Headers("Code", 60, "Description", 156);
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

    /// <summary>
    /// The cgRoutes simple lookup, for its lookup search screen.
    /// </summary>
    public class RoutesList : SimpleLookup
    {
        private RoutesList()
            : base("cgRoutes")
        {
        }

        public static RoutesList GetList()
        {
            return new RoutesList();
        }
    }
}
