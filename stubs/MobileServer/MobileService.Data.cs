// Sync server replacement, second part of the web methods: OID lists and per-device download
// queues, rows sent as fields each ended by char 0x1C, uploads (InsertData/UpdateData) answered
// with the ChangedRecords and Errors tables, and rates. A table name that is no table of the
// database is a SimpleLookup type (its oids are ValueOid).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace QuateRio.MobileServer
{
    internal sealed partial class MobileService
    {
        private const int BatchSize = 100;
        private const char FieldEnd = (char)28;

        /// <summary>
        /// What one device still has to download of one table.
        /// </summary>
        private sealed class Pending
        {
            public List<int> Deletes = new List<int>();
            public List<int> Inserts = new List<int>();
            public List<int> Updates = new List<int>();
        }

        /// <summary>
        /// The sync filter handed to devices: the database's id. A device whose filter differs
        /// (none yet, or data from another database) compares all its oids.
        /// </summary>
        private string Token
        {
            get { return db.Setting("DbId"); }
        }

        /// <summary>
        /// The column of an uploaded or requested NavUID: the special characters the device
        /// leaves out of its column names are removed.
        /// </summary>
        private static string ColumnName(string navUid)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in navUid)
            {
                if ("\"/'&<>?".IndexOf(c) < 0)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private List<int> ServerOids(string name)
        {
            TableInfo info = db.Info(name);
            if (info != null)
            {
                return db.Ints("SELECT " + info.Key + " FROM " + info.Name + " ORDER BY 1");
            }
            return db.Ints("SELECT ValueOid FROM SimpleLookup WHERE LookupType=@p0 ORDER BY 1", name);
        }

        /// <summary>
        /// The queued changes of a table for a device: oid to kind (0 insert, 1 update, 2 delete).
        /// </summary>
        private Dictionary<int, int> Queued(string device, string name)
        {
            Dictionary<int, int> queued = new Dictionary<int, int>();
            foreach (Dictionary<string, object> row in db.Rows("SELECT Oid, Kind FROM SyncQueue WHERE Device=@p0 AND TableName=@p1 ORDER BY Oid", device, name))
            {
                queued[Convert.ToInt32(row["Oid"])] = Convert.ToInt32(row["Kind"]);
            }
            return queued;
        }

        private void Dequeue(string device, string name, IEnumerable<int> oids)
        {
            using (SqliteTransaction tx = db.Begin())
            {
                foreach (int oid in oids)
                {
                    db.Execute("DELETE FROM SyncQueue WHERE Device=@p0 AND TableName=@p1 AND Oid=@p2", device, name, oid);
                }
                tx.Commit();
            }
        }

        private void Queue(string device, string table, int oid, int kind)
        {
            db.Execute("INSERT OR REPLACE INTO SyncQueue VALUES (@p0, @p1, @p2, @p3)", device, table, oid, kind);
        }

        /// <summary>
        /// Starts the download of a group of tables. True (the device then sends its oids) when the
        /// device's filter is not this database's or a delete is queued for one of the tables.
        /// </summary>
        public bool LoadOIDLists(DataSet ds, ref string lastSync, ref bool emptyFilter, int dataClassification, string deviceID, string newAction)
        {
            State(deviceID, newAction);
            bool compare = lastSync != Token;
            foreach (DataTable table in ds.Tables)
            {
                compare |= Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM SyncQueue WHERE Device=@p0 AND TableName=@p1 AND Kind=2", deviceID, table.TableName)) > 0;
            }
            lastSync = Token;
            // The server filters no rows out: every device gets every row.
            emptyFilter = true;
            return compare;
        }

        /// <summary>
        /// Compares the device's oids with the server's: deletes are the device's oids the server
        /// lacks, inserts the server's oids the device lacks, updates the rows queued for the
        /// device (every common row when its filter is not this database's).
        /// </summary>
        public void CompareOIDLists(string tableName, int[] oids, string lastSync, ref int inserts, ref int updates, ref int deletes, string deviceID, string newAction)
        {
            DeviceState state = State(deviceID, newAction);
            HashSet<int> onDevice = new HashSet<int>(oids ?? new int[0]);
            List<int> onServer = ServerOids(tableName);
            Dictionary<int, int> queued = Queued(deviceID, tableName);
            bool all = lastSync != Token;

            Pending pending = new Pending();
            foreach (int oid in onServer)
            {
                if (!onDevice.Remove(oid))
                {
                    pending.Inserts.Add(oid);
                }
                else if (all || queued.ContainsKey(oid))
                {
                    pending.Updates.Add(oid);
                }
            }
            pending.Deletes.AddRange(onDevice);
            pending.Deletes.Sort();
            Keep(state, deviceID, tableName, pending, queued, out inserts, out updates, out deletes);
        }

        /// <summary>
        /// The download of a table from its queue alone.
        /// </summary>
        public void GetOIDLists(string tableName, ref int inserts, ref int updates, ref int deletes, string deviceID, string newAction)
        {
            DeviceState state = State(deviceID, newAction);
            HashSet<int> onServer = new HashSet<int>(ServerOids(tableName));
            Dictionary<int, int> queued = Queued(deviceID, tableName);

            Pending pending = new Pending();
            foreach (KeyValuePair<int, int> change in queued)
            {
                if (change.Value == 2)
                {
                    pending.Deletes.Add(change.Key);
                }
                else if (onServer.Contains(change.Key))
                {
                    (change.Value == 0 ? pending.Inserts : pending.Updates).Add(change.Key);
                }
            }
            Keep(state, deviceID, tableName, pending, queued, out inserts, out updates, out deletes);
        }

        private void Keep(DeviceState state, string device, string name, Pending pending, Dictionary<int, int> queued, out int inserts, out int updates, out int deletes)
        {
            // Queued changes that nothing sends are dropped now; the others when their batch goes.
            List<int> unsent = new List<int>();
            foreach (int oid in queued.Keys)
            {
                if (!pending.Deletes.Contains(oid) && !pending.Inserts.Contains(oid) && !pending.Updates.Contains(oid))
                {
                    unsent.Add(oid);
                }
            }
            Dequeue(device, name, unsent);

            state.Pending[name] = pending;
            state.Table = name;
            inserts = pending.Inserts.Count;
            updates = pending.Updates.Count;
            deletes = pending.Deletes.Count;
        }

        private static List<int> Take(List<int> from)
        {
            List<int> batch = from.GetRange(0, Math.Min(BatchSize, from.Count));
            from.RemoveRange(0, batch.Count);
            return batch;
        }

        /// <summary>
        /// The next oids to delete of the table last compared.
        /// </summary>
        public int[] DownloadOIDsToDelete(string deviceID, string newAction)
        {
            DeviceState state = State(deviceID, newAction);
            Pending pending;
            if (!state.Pending.TryGetValue(state.Table, out pending))
            {
                return new int[0];
            }
            List<int> batch = Take(pending.Deletes);
            Dequeue(deviceID, state.Table, batch);
            return batch.ToArray();
        }

        /// <summary>
        /// The next rows of the requested table: inserts until none are left, then updates, with
        /// the fields in the order of the request's columns.
        /// </summary>
        public string[] DownloadChanges(DataSet ds, string deviceID, string newAction)
        {
            DeviceState state = State(deviceID, newAction);
            DataTable request = ds.Tables[0];
            Pending pending;
            if (!state.Pending.TryGetValue(request.TableName, out pending))
            {
                return new string[0];
            }
            List<int> batch = Take(pending.Inserts.Count > 0 ? pending.Inserts : pending.Updates);
            string[] rows = Format(request, batch);
            Dequeue(deviceID, request.TableName, batch);
            foreach (int oid in batch)
            {
                // The device now has the row under its server number.
                db.Execute("DELETE FROM Renumbered WHERE Device=@p0 AND TableName=@p1 AND Oid=@p2", deviceID, request.TableName, oid);
            }
            return rows;
        }

        /// <summary>
        /// The coordinates of the given parents (EditableGroup recordsets): ds holds the parent
        /// table (its oid column) and the child table (its columns).
        /// </summary>
        public string[] DownloadGeoconnectedLinearChanges(DataSet ds, int[] oids, string deviceID, string newAction)
        {
            State(deviceID, newAction);
            DataTable child = ds.Tables[1];
            TableInfo info = db.Info(child.TableName);
            string link = info == null ? null : info.Find(ColumnName(ds.Tables[0].Columns[0].ColumnName));
            List<int> rows = new List<int>();
            foreach (int parent in link == null || oids == null ? new int[0] : oids)
            {
                rows.AddRange(db.Ints("SELECT " + info.Key + " FROM " + info.Name + " WHERE " + link + "=@p0 ORDER BY 1", parent));
            }
            return Format(child, rows);
        }

        private string[] Format(DataTable request, List<int> oids)
        {
            TableInfo info = db.Info(request.TableName);
            List<string> rows = new List<string>();
            foreach (int oid in oids)
            {
                StringBuilder sb = new StringBuilder();
                if (info == null)
                {
                    object text = db.Scalar("SELECT ValueText FROM SimpleLookup WHERE LookupType=@p0 AND ValueOid=@p1", request.TableName, oid);
                    sb.Append(oid).Append(FieldEnd).Append(Text(text)).Append(FieldEnd);
                }
                else
                {
                    List<Dictionary<string, object>> found = db.Rows("SELECT * FROM " + info.Name + " WHERE " + info.Key + "=@p0", oid);
                    if (found.Count == 0)
                    {
                        continue;
                    }
                    foreach (DataColumn column in request.Columns)
                    {
                        object value;
                        found[0].TryGetValue(ColumnName(column.ColumnName), out value);
                        sb.Append(Text(value)).Append(FieldEnd);
                    }
                }
                rows.Add(sb.ToString());
            }
            return rows.ToArray();
        }

        /// <summary>
        /// A field as the device parses it: "" for NULL, numbers in the invariant culture.
        /// </summary>
        private static string Text(object value)
        {
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture).Replace(FieldEnd.ToString(), "");
        }

        /// <summary>
        /// Every row of each requested table, in the request's columns.
        /// </summary>
        public DataSet GetRatesData(string device, DataSet ds)
        {
            State(device, "Getting rates");
            foreach (DataTable table in ds.Tables)
            {
                TableInfo info = db.Info(table.TableName);
                foreach (Dictionary<string, object> row in info == null ? new List<Dictionary<string, object>>() : db.Rows("SELECT * FROM " + info.Name + " ORDER BY 1"))
                {
                    DataRow added = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        object value;
                        if (row.TryGetValue(column.ColumnName, out value) && value != null)
                        {
                            added[column] = Convert.ChangeType(value, column.DataType, CultureInfo.InvariantCulture);
                        }
                    }
                    table.Rows.Add(added);
                }
            }
            return ds;
        }

        public DataSet InsertData(DataSet ds, string deviceID, string newAction)
        {
            return Upload(ds, deviceID, newAction, true);
        }

        public DataSet UpdateData(DataSet ds, string deviceID, string newAction)
        {
            return Upload(ds, deviceID, newAction, false);
        }

        /// <summary>
        /// Stores uploaded rows. The answer always has ChangedRecords (IDs the server renamed) and
        /// Errors (rows refused, by the device's oid).
        /// </summary>
        private DataSet Upload(DataSet ds, string device, string action, bool insert)
        {
            State(device, action);
            DataSet result = new DataSet();
            DataTable changed = result.Tables.Add("ChangedRecords");
            changed.Columns.Add("OldID", typeof(string));
            changed.Columns.Add("NewID", typeof(string));
            changed.Columns.Add("TableName", typeof(string));
            DataTable errors = result.Tables.Add("Errors");
            errors.Columns.Add("OID", typeof(int));
            errors.Columns.Add("Message", typeof(string));
            errors.Columns.Add("Level", typeof(int));
            errors.Columns.Add("Type", typeof(int));
            errors.Columns.Add("ID", typeof(int));

            using (SqliteTransaction tx = db.Begin())
            {
                // The triggers queue these writes for every other device.
                db.Execute("UPDATE ServerSettings SET Value=@p0 WHERE Setting='Writer'", device);
                foreach (DataTable table in ds.Tables)
                {
                    TableInfo info = db.Info(table.TableName);
                    if (info == null)
                    {
                        throw new InvalidOperationException("The table " + table.TableName + " does not exist on the server.");
                    }
                    foreach (DataRow row in table.Rows)
                    {
                        Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        foreach (DataColumn column in table.Columns)
                        {
                            string name = info.Find(ColumnName(column.ColumnName));
                            if (name != null)
                            {
                                values[name] = row.IsNull(column) ? null : row[column];
                            }
                        }
                        object key;
                        if (!values.TryGetValue(info.Key, out key) || key == null)
                        {
                            throw new InvalidOperationException("A row of " + table.TableName + " has no " + info.Key + ".");
                        }
                        int code;
                        string error = Save(info, values, Convert.ToInt32(key), device, insert, changed, out code);
                        if (error != null)
                        {
                            errors.Rows.Add(Convert.ToInt32(key), error, 1, insert ? 1 : 2, code);
                        }
                    }
                }
                db.Execute("UPDATE ServerSettings SET Value='' WHERE Setting='Writer'");
                tx.Commit();
            }
            return result;
        }

        /// <summary>
        /// The table whose key a column names (_Signs for _SignsOid), other than its own table.
        /// </summary>
        private TableInfo Parent(TableInfo info, string column)
        {
            if (column == info.Key || column.Length <= 3 || !column.EndsWith("Oid", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            TableInfo parent = db.Info(column.Substring(0, column.Length - 3));
            return parent != null && parent != info && string.Equals(parent.Key, column, StringComparison.OrdinalIgnoreCase) ? parent : null;
        }

        private bool Exists(TableInfo info, int oid)
        {
            return Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM " + info.Name + " WHERE " + info.Key + "=@p0", oid)) > 0;
        }

        private bool IdTaken(TableInfo info, string column, string id, int oid)
        {
            return Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM " + info.Name + " WHERE " + column + "=@p0 COLLATE NOCASE AND " + info.Key + "<>@p1", id, oid)) > 0;
        }

        private int? Renumbered(string device, string table, int deviceOid)
        {
            object oid = db.Scalar("SELECT Oid FROM Renumbered WHERE Device=@p0 AND TableName=@p1 AND DeviceOid=@p2", device, table, deviceOid);
            return oid == null ? (int?)null : Convert.ToInt32(oid);
        }

        /// <summary>
        /// Writes one uploaded row, or returns why it is refused (the texts SyncError knows where
        /// there is one). References to parents renumbered for this device are followed; a new
        /// row whose oid is taken by another device's row gets the next free oid; a new row whose
        /// _ID is taken gets the next autonumber ID, reported in ChangedRecords. A row that ends up
        /// differing from what the device sent is queued back to it.
        /// </summary>
        private string Save(TableInfo info, Dictionary<string, object> values, int deviceOid, string device, bool insert, DataTable changed, out int code)
        {
            object value;
            foreach (string column in info.NotNull)
            {
                if (column != info.Key && (!values.TryGetValue(column, out value) || value == null || value as string == ""))
                {
                    code = 3;
                    return "Mobile record has no value for the required field " + column.TrimStart('_') + ".";
                }
            }

            bool altered = false;
            foreach (string column in info.Columns)
            {
                TableInfo parent = Parent(info, column);
                if (parent == null || !values.TryGetValue(column, out value) || value == null)
                {
                    continue;
                }
                int parentOid = Convert.ToInt32(value);
                int? moved = Renumbered(device, parent.Name, parentOid);
                if (moved.HasValue)
                {
                    values[column] = parentOid = moved.Value;
                    altered = true;
                }
                if (!Exists(parent, parentOid))
                {
                    code = 2;
                    return "Mobile parent record not found on server.";
                }
            }

            int oid = Renumbered(device, info.Name, deviceOid) ?? deviceOid;
            bool exists = Exists(info, oid);
            string origin = Convert.ToString(db.Scalar("SELECT Device FROM RowOrigin WHERE TableName=@p0 AND Oid=@p1", info.Name, oid));
            if (insert && (oid <= 0 || exists && !string.Equals(origin, device, StringComparison.OrdinalIgnoreCase)))
            {
                oid = Convert.ToInt32(db.Scalar("SELECT IFNULL(MAX(" + info.Key + "), 0) + 1 FROM " + info.Name));
                db.Execute("INSERT OR REPLACE INTO Renumbered VALUES (@p0, @p1, @p2, @p3)", device, info.Name, deviceOid, oid);
                exists = false;
            }
            else if (!insert && !exists)
            {
                code = 1;
                return "Mobile record not found on server.";
            }
            values[info.Key] = oid;

            string idColumn = info.Find("_ID");
            if (idColumn != null && values.TryGetValue(idColumn, out value) && value != null)
            {
                string id = Convert.ToString(value);
                if (IdTaken(info, idColumn, id, oid))
                {
                    if (!insert)
                    {
                        code = 4;
                        return "The ID " + id + " is already used by another record on the server.";
                    }
                    values[idColumn] = NextId(info, idColumn);
                    changed.Rows.Add(id, values[idColumn], info.Name);
                    altered = true;
                }
                CountId(info.Name, Convert.ToString(values[idColumn]));
            }

            List<string> columns = new List<string>(values.Keys);
            List<object> args = columns.ConvertAll(c => values[c]);
            List<string> names = columns.ConvertAll(c => "@p" + columns.IndexOf(c));
            if (exists)
            {
                args.Add(oid);
                string sets = string.Join(", ", columns.ConvertAll(c => c + "=@p" + columns.IndexOf(c)));
                db.Execute("UPDATE " + info.Name + " SET " + sets + " WHERE " + info.Key + "=@p" + columns.Count, args.ToArray());
            }
            else
            {
                db.Execute("INSERT INTO " + info.Name + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", names) + ")", args.ToArray());
                db.Execute("INSERT OR REPLACE INTO RowOrigin VALUES (@p0, @p1, @p2)", info.Name, oid, device);
            }

            if (oid != deviceOid)
            {
                Queue(device, info.Name, oid, 0);
                Queue(device, info.Name, deviceOid, Exists(info, deviceOid) ? 1 : 2);
            }
            else if (altered)
            {
                Queue(device, info.Name, oid, 1);
            }
            code = 0;
            return null;
        }

        /// <summary>
        /// The next free autonumber ID of a table (prefix, number, suffix of its FieldSettings).
        /// </summary>
        private string NextId(TableInfo info, string column)
        {
            Dictionary<string, object> s = FieldSettings(info.Name);
            int next = Convert.ToInt32(s["NextNumber"]);
            string id;
            while (IdTaken(info, column, id = Convert.ToString(s["Prefix"]) + next + Convert.ToString(s["Suffix"]), int.MinValue))
            {
                next++;
            }
            SaveNextNumber(info.Name, next + 1);
            return id;
        }

        /// <summary>
        /// Keeps a table's autonumber counter above a stored ID of its pattern.
        /// </summary>
        private void CountId(string table, string id)
        {
            Dictionary<string, object> s = FieldSettings(table);
            string prefix = Convert.ToString(s["Prefix"]);
            string suffix = Convert.ToString(s["Suffix"]);
            int number;
            if (Convert.ToInt32(s["AutoNumberMethod"]) == 0 && id.Length > prefix.Length + suffix.Length
                && id.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && id.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)
                && int.TryParse(id.Substring(prefix.Length, id.Length - prefix.Length - suffix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number)
                && number >= Convert.ToInt32(s["NextNumber"]))
            {
                SaveNextNumber(table, number + 1);
            }
        }
    }
}
