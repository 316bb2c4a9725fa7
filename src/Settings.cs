/*
 * Reads and writes named string settings in a Settings table of the local SQL Server Compact
 * database, using the connection from DbaseConnManager. Every typed getter is built on GetSetting:
 * a missing row gives an empty string, which the integer getters turn into 0 or a caller default
 * and the bool getter turns into false. SetSetting updates the row if one exists and inserts it
 * otherwise. Write errors are swallowed, so callers get no signal when a value was not saved.
 */
using System;
using System.Text;

using System.Data;
using System.Data.SqlServerCe;

using Csla.Data;

namespace QuateRio.Mobile.Core
{
    public class Settings
    {
        public static string GetSetting(string setting)
        {
            string sRet = "";
            // The connection comes from DbaseConnManager, so only the reader and command are
            // disposed below.
            SqlCeConnection cn = DbaseConnManager.GetConnection();
            SqlCeCommand cmd = new SqlCeCommand("Select Value From Settings WHERE Setting = @setting", cn);
            // A null setting name is bound as an empty string instead.
            cmd.Parameters.AddWithValue("@setting", (object)setting ?? string.Empty);
            SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader());

            // Only the first matching row is read; if the name appears more than once, the others
            // are ignored.
            if (dr.Read())
            {
                sRet = dr.GetString(0);
            }

            dr.Dispose();
            cmd.Dispose();

            return sRet;
        }

        public static bool GetBoolSetting(string setting)
        {
            string sRet = GetSetting(setting);
            // Only the exact text "1" counts as true; "true", "yes" or an empty value all give
            // false.
            if (string.Compare(sRet, "1") == 0)
                return true;

            return false;
        }

        public static int GetIntegerSetting(string setting)
        {
            string value = GetSetting(setting);
            if (value.Length == 0)
                return 0;
            else
            {
                try
                {
                    // Values that are not whole numbers or that exceed the int range, such as
                    // "2.5" or "abc", throw inside Convert.ToInt32 and fall back to 0.
                    return Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public static int GetIntegerSetting(string setting, int defaultValueIfNotPresent)
        {
            string value = GetSetting(setting);
            // Both a missing row and an empty stored value return the default. For example,
            // GetIntegerSetting("TimeCtrlInterval", 2) gives 2 until a value is saved.
            if (value.Length == 0)
                return defaultValueIfNotPresent;
            else
            {
                try
                {
                    return Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    return defaultValueIfNotPresent;
                }
            }
        }

        public static void SetSetting(string setting, string value)
        {

            SqlCeConnection cn = DbaseConnManager.GetConnection();

            SqlCeCommand cmd = new SqlCeCommand("Select Value From Settings WHERE Setting = @setting", cn);
            cmd.Parameters.AddWithValue("@setting", (object)setting ?? string.Empty);
            SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader());

            // Whether a row exists decides between UPDATE and INSERT. The reader stays open while
            // the second command runs on the same connection.
            if (dr.Read())
            {
                string sVal = dr.GetString(0);

                string strQry = "UPDATE Settings SET Value = @value " +
                               "WHERE Setting = @setting";
                SqlCeCommand cmdSQL = new SqlCeCommand(strQry, cn);
                cmdSQL.Parameters.AddWithValue("@value", value);
                cmdSQL.Parameters.AddWithValue("@setting", (object)setting ?? string.Empty);
                try
                {
                    cmdSQL.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
                finally
                {
                    cmdSQL.Dispose();
                }
            }
            else
            {
                string strQry = "INSERT INTO Settings (Setting, Value) VALUES (@setting, @value)";
                SqlCeCommand cmdSQL = new SqlCeCommand(strQry, cn);
                cmdSQL.Parameters.AddWithValue("@setting", (object)setting ?? string.Empty);
                cmdSQL.Parameters.AddWithValue("@value", value);
                try
                {
                    cmdSQL.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
                finally
                {
                    cmdSQL.Dispose();
                }
            }

            dr.Dispose();
            cmd.Dispose();
        }

        public static void SetBoolSetting(string setting, bool value)
        {
            // Stores "1" or "0", the pair that GetBoolSetting reads back; only "1" round-trips as
            // true.
            if (value)
                SetSetting(setting, "1");
            else
                SetSetting(setting, "0");
        }
    }
}
