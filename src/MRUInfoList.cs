using System;
using System.Collections.Generic;

using Csla;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The records of a page used most recently, newest first. Each page keeps one Settings row,
    /// Setting "Recent" + page name, whose Value is the oids joined by commas, e.g. "12,7,3"
    /// (at most MaxEntries). The text shown for an entry is read from the record itself (its ID),
    /// and records that no longer exist are left out.
    /// </summary>
    public class MRUInfoList : ReadOnlyListBase<MRUInfoList, MRUInfo>
    {
        private const int MaxEntries = 10;

        private MRUInfoList()
        {
        }

        /// <summary>
        /// Puts the record at the top of its page's list: a page's records are of the top-level
        /// class named as the page, the class that GetList reads them as.
        /// </summary>
        public static void Add(string pageName, int oid)
        {
            List<int> oids = GetOids(pageName);
            oids.Remove(oid);
            oids.Insert(0, oid);
            if (oids.Count > MaxEntries)
                oids.RemoveRange(MaxEntries, oids.Count - MaxEntries);

            List<string> values = new List<string>();
            foreach (int o in oids)
                values.Add(o.ToString());
            Settings.SetSetting("Recent" + pageName, string.Join(",", values.ToArray()));
        }

        public static void ClearList(string pageName)
        {
            Settings.SetSetting("Recent" + pageName, string.Empty);
        }

        public static MRUInfoList GetList(string pageName)
        {
            IReflectionService reflector = MobileApp.GetServiceMgr().GetService<IReflectionService>();
            MRUInfoList list = new MRUInfoList();
            list.IsReadOnly = false;
            foreach (int oid in GetOids(pageName))
            {
                if (!reflector.Exists(pageName, oid))
                    continue;
                object record = reflector.Get(pageName, oid);
                string entry = oid.ToString();
                if (reflector.DoesPropertyExist(record, "ID"))
                    entry = Convert.ToString(reflector.GetProperty(record, "ID"));
                else if (reflector.DoesPropertyExist(record, "WorksheetID"))
                    entry = Convert.ToString(reflector.GetProperty(record, "WorksheetID"));
                list.Add(new MRUInfo(oid, entry));
            }
            list.IsReadOnly = true;
            return list;
        }

        public static List<string> GetDisplayList(string pageName)
        {
            List<string> display = new List<string>();
            foreach (MRUInfo info in GetList(pageName))
                display.Add(info.Entry);
            return display;
        }

        private static List<int> GetOids(string pageName)
        {
            List<int> oids = new List<int>();
            foreach (string value in Settings.GetSetting("Recent" + pageName).Split(','))
            {
                int oid;
                if (int.TryParse(value, out oid) && !oids.Contains(oid))
                    oids.Add(oid);
            }
            return oids;
        }
    }
}
