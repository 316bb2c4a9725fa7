// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: the module's data access over the core's shared database.
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// Reads and writes the module's tables through DbaseConnManager's connection, values always as
    /// parameters (@p0, @p1, ...). Rows come back keyed by column name, database nulls as null.
    /// </summary>
    internal static class SampleDb
    {
        /// <summary>
        /// Records made on the device get oids from here up, clear of the server's own oids
        /// (the tables' keys have no identity, so the module allocates them).
        /// </summary>
        internal const int FirstLocalOid = 1000000000;

        private static SqlCeCommand Command(string sql, object[] args)
        {
            SqlCeCommand cmd = new SqlCeCommand(sql, DbaseConnManager.GetConnection());
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i]);
            }
            return cmd;
        }

        internal static List<Dictionary<string, object>> Select(string sql, params object[] args)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqlCeCommand cmd = Command(sql, args))
            using (SqlCeDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// The first column of the first row as an int; 0 when there is none or it is null.
        /// </summary>
        internal static int Scalar(string sql, params object[] args)
        {
            using (SqlCeCommand cmd = Command(sql, args))
            {
                object value = cmd.ExecuteScalar();
                return (value == null || value is DBNull) ? 0 : Convert.ToInt32(value);
            }
        }

        internal static void Execute(string sql, params object[] args)
        {
            using (SqlCeCommand cmd = Command(sql, args))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The columns the module reads and writes: the recordset's fields, plus the capture flag
        /// of an attachments table (DDLStatementCreator adds that column).
        /// </summary>
        internal static List<string> Columns(Recordset rset)
        {
            List<string> columns = new List<string>();
            foreach (FieldDefinition field in rset.GetFields())
            {
                columns.Add(field.CGFieldUID);
            }
            if (rset.GetRecordsetType() == RecordsetType.AttachmentsTable)
            {
                columns.Add("captured");
            }
            return columns;
        }

        /// <summary>
        /// Rows of the recordset's table, every column of Columns, "where" (if any) with its
        /// parameters as given.
        /// </summary>
        internal static List<Dictionary<string, object>> Load(Recordset rset, string where, params object[] args)
        {
            string sql = "SELECT " + string.Join(", ", Columns(rset).ToArray()) + " FROM " + rset.GetRsetName();
            if (!string.IsNullOrEmpty(where))
            {
                sql += " WHERE " + where;
            }
            return Select(sql, args);
        }

        internal static string OidColumn(Recordset rset)
        {
            return rset.GetFields()[0].CGFieldUID;
        }

        /// <summary>
        /// Inserts the row with a new oid (stored into values) and inserted=1, or updates it by its
        /// oid with updated=1, as the sync expects of local changes.
        /// </summary>
        internal static void Save(Recordset rset, Dictionary<string, object> values, bool isNew)
        {
            string table = rset.GetRsetName();
            string oidColumn = OidColumn(rset);
            List<string> columns = Columns(rset);
            List<object> args = new List<object>();
            if (isNew)
            {
                int oid = Scalar("SELECT MAX(" + oidColumn + ") FROM " + table);
                values[oidColumn] = oid < FirstLocalOid ? FirstLocalOid : oid + 1;
                List<string> names = new List<string>();
                foreach (string column in columns)
                {
                    names.Add("@p" + args.Count);
                    args.Add(Value(values, column));
                }
                Execute("INSERT INTO " + table + " (" + string.Join(", ", columns.ToArray()) + ", inserted) VALUES ("
                    + string.Join(", ", names.ToArray()) + ", 1)", args.ToArray());
            }
            else
            {
                List<string> sets = new List<string>();
                foreach (string column in columns)
                {
                    sets.Add(column + "=@p" + args.Count);
                    args.Add(Value(values, column));
                }
                args.Add(values[oidColumn]);
                Execute("UPDATE " + table + " SET " + string.Join(", ", sets.ToArray()) + ", updated=1 WHERE "
                    + oidColumn + "=@p" + (args.Count - 1), args.ToArray());
            }
        }

        private static object Value(Dictionary<string, object> values, string column)
        {
            object value;
            return values.TryGetValue(column, out value) ? value : null;
        }

        /// <summary>
        /// Only records made on the device since the last sync (inserted=1) may be deleted.
        /// </summary>
        internal static bool CanDelete(Recordset rset, int oid)
        {
            return Scalar("SELECT COUNT(*) FROM " + rset.GetRsetName() + " WHERE " + OidColumn(rset) + "=@p0 AND inserted=1", oid) > 0;
        }

        internal static bool Exists(Recordset rset, int oid)
        {
            return new TableExistCommand(rset.GetRsetName(), OidColumn(rset)).Exists(oid);
        }

        /// <summary>
        /// A new ID from the autonumber settings New&lt;key&gt;Prefix/NextID/Suffix (written by the
        /// sync); counting starts at 1 while the sync has not set NextID yet.
        /// </summary>
        internal static string NewId(string key)
        {
            if (Settings.GetSetting(key + "NextID").Length == 0)
            {
                Settings.SetSetting(key + "NextID", "1");
            }
            return new AutonumberField(key).GetNewID();
        }
    }

    /// <summary>
    /// The core's ExistCommand for one table and key column.
    /// </summary>
    internal class TableExistCommand : ExistCommand
    {
        private readonly string table, column;

        internal TableExistCommand(string table, string column)
        {
            this.table = table;
            this.column = column;
        }

        protected override string GetTableName()
        {
            return table;
        }

        protected override string GetColumnName()
        {
            return column;
        }
    }
}
