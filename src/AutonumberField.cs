/*
 * Builds new record IDs from per-key settings and advances the stored counter after an ID is used.
 * Every setting name is the constructor key followed by a fixed suffix, such as Prefix, NextID,
 * Suffix or AutoNumberMethod. GetNewID only reads settings, so a caller must pass the issued ID to
 * IncrementNextID to move the counter forward.
 */
using System;

namespace QuateRio.Mobile.Core
{
    public class AutonumberField
    {
        private string key = "";

        public AutonumberField(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// Method 0 joins prefix, stored NextID and suffix; any other method value puts a random
        /// number between the prefix and suffix instead.
        /// </summary>
        public string GetNewID()
        {
            string prefix = Settings.GetSetting(key + "Prefix");
            string nextID = Settings.GetSetting(key + "NextID");
            string suffix = Settings.GetSetting(key + "Suffix");
            int autoNumberMethod = Settings.GetIntegerSetting(key + "AutoNumberMethod");
            if (autoNumberMethod == 0)
                return prefix + nextID + suffix;
            else
            {
                Random rand = new Random((int)DateTime.Now.Ticks);
                // Yields 0 to 899999999, so random IDs have up to nine digits.
                int index = rand.Next(900000000);
                return prefix + index.ToString() + suffix;
            }
          
        }

        /// <summary>
        /// Only method 0 changes NextID; random IDs never touch it.
        /// </summary>
        public void IncrementNextID(string id)
        {
            int autoNumberMethod = Settings.GetIntegerSetting(key + "AutoNumberMethod");
            if (autoNumberMethod == 0)
            {
                string prefix = Settings.GetSetting(key + "Prefix");
                string suffix = Settings.GetSetting(key + "Suffix");
                // For prefix "Q", suffix "-A" and id "Q41-A", stripping leaves "41", and NextID
                // becomes "42".
                string numberString = id;
                if (prefix.Length > 0 && numberString.IndexOf(prefix) == 0)
                    numberString = numberString.Substring(prefix.Length);
                if (suffix.Length > 0)
                {
                    int suffixIndex = numberString.LastIndexOf(suffix);
                    // A suffix is stripped only if it ends the string and at least one character
                    // comes before it.
                    if (suffixIndex > 0 && suffixIndex == (numberString.Length - suffix.Length))
                        numberString = numberString.Substring(0, numberString.Length - suffix.Length);
                }
                // If the remainder does not parse as an int or overflows, NextID is left
                // unchanged.
                try
                {
                    int number = Convert.ToInt32(numberString) + 1;
                    Settings.SetSetting(key + "NextID", number.ToString());
                }
                catch (Exception)
                {
                    //do nothing..  Probably not a number
                } 
            }              
        }
    }
}
