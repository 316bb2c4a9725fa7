/*
 * Keeps an in-memory map from a binding string to a remembered value. SaveEntry adds, replaces or
 * drops an entry depending on the toggle. LoadEntry fills the caller's ref value only when the
 * binding is present and otherwise leaves it unchanged. ResetEntries empties the whole map.
 */
using System.Collections.Generic;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    public class CarryoverService: ICarryoverService
    {
        private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        public CarryoverService()
        {
        }

        public bool LoadEntry(string binding, ref string value)
        {
            if (entries.ContainsKey(binding))
            {
                value = entries[binding];
                return true;
            }
            return false;
        }

        public void SaveEntry(string binding, bool toggle, string value)
        {
            bool entryExists = entries.ContainsKey(binding);

            // A false toggle means forget the binding: it is removed if present and nothing
            // happens if absent. A true toggle stores the value, overwriting any earlier one.
            if (!toggle && !entryExists)
                return;
            if (!toggle && entryExists)
            {
                entries.Remove(binding);
                return;
            }
            if (toggle && entryExists)
            {
                entries[binding] = value;
                return;
            }
            entries.Add(binding, value);
        }

        public void ResetEntries()
        {
            entries.Clear();
        }

    }
}
