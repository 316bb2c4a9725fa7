using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// After an upload the server renumbers a record's key (e.g. _ID "S-1" becomes "S100"). The key
    /// itself is renamed by the caller; this makes every local column that refers to it follow:
    /// fields whose ReferencedTable/ReferencedField name the table and key, and the parent-ID link
    /// (a String second field) of the table's child recordsets.
    /// </summary>
    public static class CascadeUpdateEngine
    {
        public static void UpdateReferences(string tableName, string oidFieldName, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(oidFieldName) || oldValue == newValue)
                return;

            List<Recordset> recordsets = MobileApp.GetServiceMgr().GetService<IProductsService>().GetAllRecordsets();

            // The table can be named by its rset name or its share name.
            List<string> names = new List<string>();
            names.Add(tableName);
            foreach (Recordset rset in recordsets)
            {
                if (SameName(rset.GetRsetName(), tableName) || SameName(rset.GetShareName(), tableName))
                {
                    names.Add(rset.GetRsetName());
                    names.Add(rset.GetShareName());
                }
            }

            List<string> done = new List<string>();
            foreach (Recordset rset in recordsets)
            {
                foreach (FieldDefinition field in rset.GetFields())
                {
                    if (IsNamed(names, field.ReferencedTable) && SameName(field.ReferencedField, oidFieldName))
                        Update(rset.GetRsetName(), field.CGFieldUID, oldValue, newValue, done);
                }

                List<Recordset> children = rset.GetChildRsets();
                if (children == null || (!IsNamed(names, rset.GetRsetName()) && !IsNamed(names, rset.GetShareName())))
                    continue;
                foreach (Recordset child in children)
                {
                    List<FieldDefinition> fields = child.GetFields();
                    if (fields.Count >= 2 && fields[1].MobileType.ToLower() == "string")
                        Update(child.GetRsetName(), fields[1].CGFieldUID, oldValue, newValue, done);
                }
            }
        }

        private static void Update(string table, string column, string oldValue, string newValue, List<string> done)
        {
            string key = (table + "." + column).ToLower();
            if (done.Contains(key) || !DatabaseUtilities.DoesTableExist(table))
                return;
            done.Add(key);

            string sql = string.Format("UPDATE {0} SET {1} = @newValue WHERE {1} = @oldValue", table, column);
            using (SqlCeCommand cmd = new SqlCeCommand(sql, DbaseConnManager.GetConnection()))
            {
                cmd.Parameters.AddWithValue("@newValue", newValue ?? string.Empty);
                cmd.Parameters.AddWithValue("@oldValue", oldValue ?? string.Empty);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Table and field names are compared without case and without their leading underscore.
        /// </summary>
        private static bool SameName(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
                return false;
            return string.Compare(a.TrimStart('_'), b.TrimStart('_'), StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static bool IsNamed(List<string> names, string name)
        {
            foreach (string n in names)
            {
                if (SameName(n, name))
                    return true;
            }
            return false;
        }
    }
}
