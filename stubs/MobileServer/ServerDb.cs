// Sync server replacement: its SQLite store (Mono.Data.Sqlite). The file is created from seed.sql
// on first start; every product table and SimpleLookup then gets triggers that queue each change
// for every registered device except the one writing (ServerSettings 'Writer').
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace QuateRio.MobileServer
{
    /// <summary>
    /// Column layout of one table: its columns in order, the first being the key.
    /// </summary>
    internal sealed class TableInfo
    {
        public string Name;
        public List<string> Columns = new List<string>();
        public HashSet<string> NotNull = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public string Key
        {
            get { return Columns[0]; }
        }

        /// <summary>
        /// The table's own spelling of a column name, or null.
        /// </summary>
        public string Find(string column)
        {
            return Columns.Find(c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal sealed class ServerDb : IDisposable
    {
        private readonly SqliteConnection conn;
        private readonly Dictionary<string, TableInfo> tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);

        public ServerDb(string file)
        {
            bool create = !File.Exists(file);
            conn = new SqliteConnection("Data Source=" + file);
            conn.Open();
            if (!create)
            {
                return;
            }

            try
            {
                using (SqliteTransaction tx = conn.BeginTransaction())
                {
                    using (Stream s = typeof(ServerDb).Assembly.GetManifestResourceStream("seed.sql"))
                    using (StreamReader r = new StreamReader(s))
                    {
                        Execute(r.ReadToEnd());
                    }
                    foreach (object name in Column("SELECT name FROM sqlite_master WHERE type='table' AND (name LIKE '\\_%' ESCAPE '\\' OR name='SimpleLookup')"))
                    {
                        AddTriggers((string)name);
                    }
                    Execute("INSERT INTO ServerSettings VALUES ('DbId', @p0)", Guid.NewGuid().ToString("N"));
                    tx.Commit();
                }
            }
            catch
            {
                conn.Dispose();
                File.Delete(file);
                throw;
            }
        }

        /// <summary>
        /// Queues inserts, updates and deletes of one table for the other devices. For SimpleLookup
        /// the queue's table is the lookup type and its oid the ValueOid.
        /// </summary>
        private void AddTriggers(string table)
        {
            bool lookup = table == "SimpleLookup";
            string key = lookup ? "ValueOid" : Info(table).Key;
            // {0} is NEW or OLD, {1} the kind.
            string type = lookup ? "{0}.LookupType" : "'" + table + "'";
            string queue = "INSERT OR REPLACE INTO SyncQueue (Device, TableName, Oid, Kind) SELECT d.Device, " + type + ", {0}." + key + ", {1}"
                + " FROM Devices d WHERE d.Device <> IFNULL((SELECT Value FROM ServerSettings WHERE Setting='Writer'), '')";
            // A row inserted again while a change is still queued goes out as an update.
            string kind = "CASE WHEN EXISTS (SELECT 1 FROM SyncQueue q WHERE q.Device=d.Device AND q.TableName=" + type + " AND q.Oid={0}." + key + ") THEN 1 ELSE 0 END";
            string moved = " AND (OLD." + key + " <> NEW." + key + (lookup ? " OR OLD.LookupType <> NEW.LookupType" : "") + ")";
            Execute("CREATE TRIGGER " + table + "_ins AFTER INSERT ON " + table + " BEGIN " + string.Format(queue, "NEW", string.Format(kind, "NEW")) + "; END");
            Execute("CREATE TRIGGER " + table + "_upd AFTER UPDATE ON " + table + " BEGIN " + string.Format(queue, "NEW", "1") + "; "
                + string.Format(queue, "OLD", "2") + moved + "; END");
            Execute("CREATE TRIGGER " + table + "_del AFTER DELETE ON " + table + " BEGIN " + string.Format(queue, "OLD", "2") + "; END");
        }

        public SqliteTransaction Begin()
        {
            return conn.BeginTransaction();
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        public int Execute(string sql, params object[] args)
        {
            using (SqliteCommand cmd = Command(sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row, null when there is none or it is NULL.
        /// </summary>
        public object Scalar(string sql, params object[] args)
        {
            using (SqliteCommand cmd = Command(sql, args))
            {
                object o = cmd.ExecuteScalar();
                return o is DBNull ? null : o;
            }
        }

        /// <summary>
        /// Every row as column name to value (null for NULL).
        /// </summary>
        public List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteCommand cmd = Command(sql, args))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// The first column of every row.
        /// </summary>
        public List<object> Column(string sql, params object[] args)
        {
            List<object> values = new List<object>();
            using (SqliteCommand cmd = Command(sql, args))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    values.Add(r.GetValue(0));
                }
            }
            return values;
        }

        public List<int> Ints(string sql, params object[] args)
        {
            return Column(sql, args).ConvertAll(o => Convert.ToInt32(o));
        }

        public string Setting(string name)
        {
            return Convert.ToString(Scalar("SELECT Value FROM ServerSettings WHERE Setting=@p0", name));
        }

        /// <summary>
        /// The layout of a table of this database, or null when there is no such table. Only names
        /// found here are ever put into SQL text.
        /// </summary>
        public TableInfo Info(string table)
        {
            TableInfo info = null;
            if (string.IsNullOrEmpty(table) || tables.TryGetValue(table, out info))
            {
                return info;
            }

            string name = Convert.ToString(Scalar("SELECT name FROM sqlite_master WHERE type='table' AND name=@p0 COLLATE NOCASE", table));
            tables[table] = null;
            if (name.Length == 0)
            {
                return null;
            }

            info = new TableInfo { Name = name };
            foreach (Dictionary<string, object> col in Rows("PRAGMA table_info(" + name + ")"))
            {
                info.Columns.Add((string)col["name"]);
                if (Convert.ToInt32(col["notnull"]) != 0)
                {
                    info.NotNull.Add((string)col["name"]);
                }
            }
            tables[table] = info;
            return info;
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
