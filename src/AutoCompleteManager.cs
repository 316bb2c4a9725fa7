using System;
using System.Collections.Generic;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// GetList calls the registered static GetList each time (the product keeps any cache, which
    /// Reset clears through the registered clear methods); null when nothing is registered.
    /// </summary>
    public class AutoCompleteManager : IAutoCompleteManager
    {
        private class Entry
        {
            public MethodInfo ClearList;
            public MethodInfo GetList;
        }

        private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        public void Add(string nameSpace, string lookupType, MethodInfo clearListMethodInfo, MethodInfo getListMethodInfo)
        {
            Entry entry = new Entry();
            entry.ClearList = clearListMethodInfo;
            entry.GetList = getListMethodInfo;
            entries[Key(nameSpace, lookupType)] = entry;
        }

        /// <summary>
        /// A GetList with one parameter is given the namespace.
        /// </summary>
        public IAutoCompleteList GetList(string nameSpace, string lookupType)
        {
            Entry entry;
            if (!entries.TryGetValue(Key(nameSpace, lookupType), out entry))
                return null;
            object[] args = (entry.GetList.GetParameters().Length > 0) ? new object[] { nameSpace } : null;
            return (IAutoCompleteList)entry.GetList.Invoke(null, args);
        }

        public void Reset()
        {
            foreach (Entry entry in entries.Values)
            {
                if (entry.ClearList != null)
                    entry.ClearList.Invoke(null, null);
            }
        }

        private static string Key(string nameSpace, string lookupType)
        {
            return nameSpace + "|" + lookupType;
        }
    }
}
