/*
 * Static helpers for a SQL Server Compact database. They read typed column values from a
 * SafeDataReader and turn values into SQL literal text for building statements. They also run
 * queries to test for tables, columns and records, map between IDs, oids and table names, delete
 * rows, close events tied to a work order, and read share-link or attachment values. Each query
 * gets its connection from DbaseConnManager.GetConnection, and only commands and readers sit in
 * using blocks. Many lookups call DoesTableExist first and catch exceptions, so a missing table or
 * a failed query yields false or an empty string instead of an error. Table and column names are
 * spliced into the SQL with String.Format, while string ID values go in as parameters.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

using System.Data.SqlServerCe;
using Csla.Data;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Static utility methods used when interacting with a SQL Server Compact database.
    /// </summary>
    public static class DatabaseUtilities
    {
        /// <summary>
        /// Returns the value of the specified column as an Int32.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Int32? GetInt32(SafeDataReader dr, int index)
        {
            // A column read as null gives a null result. Otherwise Convert.ToInt32 converts
            // whatever numeric type the column holds; a double of 7.6, for example, rounds to 8.
            Object obj = dr.GetValue(index);
            if(obj == null)
                return null;
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// Works the same as the index overload but locates the column by name.
        /// </summary>
        public static Int32? GetInt32(SafeDataReader dr, string columnName)
        {
            Object obj = dr.GetValue(columnName);
            if (obj == null)
                return null;
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// Returns the value of the specified column as an double.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static double? GetDouble(SafeDataReader dr, int index)
        {
            Object obj = dr.GetValue(index);
            if (obj == null)
                return null;
            return Convert.ToDouble(obj);
        }

        public static double? GetDouble(SafeDataReader dr, string columnName)
        {
            Object obj = dr.GetValue(columnName);
            if (obj == null)
                return null;
            return Convert.ToDouble(obj);
        }

        /// <summary>
        /// Returns the value of the specified column as a boolean,
        /// where Sqlce does not support booleans, stored as int 1 or 0.
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool GetBool(SafeDataReader dr, int index)
        {
            // Only exactly 1 reads as true; 0, 2 or -1 all give false. SafeDataReader turns a null
            // column into 0, so null also reads as false.
            int theValue = dr.GetInt32(index);
            return (theValue == 1 ? true : false);
        }

        public static bool GetBool(SafeDataReader dr, string columnName)
        {
            int theValue = dr.GetInt32(columnName);
            return (theValue == 1 ? true : false);
        }

        /// <summary>
        /// Returns the specified boolean value in a format consumable by
        /// Sqlce.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatBoolValue(bool value)
        {
            // Produces the same 1/0 encoding that GetBool reads back.
            return (value ? "1" : "0");
        }

        /// <summary>
        /// Returns the specified int value in a format consumable by
        /// Sqlce.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatIntegerValue(Int32? value)
        {
            // A null value becomes the unquoted keyword NULL, so the result can be spliced
            // straight into SQL text. For example, 42 gives "42".
            if (value == null)
                return "NULL";
            return value.ToString();
        }

        public static string FormatDoubleValue(Double? value)
        {
            if (value == null)
                return "NULL";
            // Written with the invariant culture, so 1.5 stays "1.5" in the SQL text on a device
            // whose culture uses a comma decimal separator.
            return ((double)value).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the specified string value in a format consumable by Sqlce.
        /// That is, returns the string enclosed in single quotes.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatStringValue(string value)
        {
            // An empty string is written as NULL too, so "" and null end up stored alike. Embedded
            // quotes are doubled, so it's becomes 'it''s'.
            if (value == null || value.Length == 0)
                return "NULL";
            if (value.IndexOf("'") > -1)
            {
                //SQL doesnt like quotes
                value = value.Replace("'", "''");
            }
            return "'" + value + "'";
        }

        /// <summary>
        /// The DataRow value must hold an Int32 when it is not DBNull, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static string FormatIntegerField(string fieldName, DataRow currentRow)
        {
            if (currentRow[fieldName] != Convert.DBNull)
                return ((int)currentRow[fieldName]).ToString();
            return "NULL";
        }

        /// <summary>
        /// The cast requires the stored value to be a double. The invariant culture keeps the dot
        /// decimal separator.
        /// </summary>
        public static string FormatDoubleField(string fieldName, DataRow currentRow)
        {
            if (currentRow[fieldName] != Convert.DBNull)
                return ((double)currentRow[fieldName]).ToString(CultureInfo.InvariantCulture);
            return "NULL";
        }

        /// <summary>
        /// A DBNull value becomes the unquoted NULL keyword instead of a quoted date.
        /// </summary>
        public static string FormatDateField(string fieldName, DataRow currentRow)
        {
            if (currentRow[fieldName] != Convert.DBNull)
            {
                DateTime d = (DateTime)currentRow[fieldName];
                // The date is written as yyyy-MM-dd HH:mm:ss, which the database reads the same
                // whatever the device's culture.
                return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            return "NULL";
        }

        /// <summary>
        /// Unlike FormatStringValue, an empty string here stays as '' instead of becoming NULL.
        /// Only DBNull produces NULL.
        /// </summary>
        public static string FormatStringField(string fieldName, DataRow currentRow)
        {
            if (currentRow[fieldName] != Convert.DBNull)
            {
                string s = (string)currentRow[fieldName];
                if (s.IndexOf("'") > -1)
                {
                    //SQL doesnt like quotes
                    s = s.Replace("'", "''");
                }
                return "'" + s + "'";
            }
            return "NULL";
        }

        /// <summary>
        /// Looks the name up in INFORMATION_SCHEMA.TABLES with a parameter, and any returned row
        /// means the table exists. A null name is sent as an empty string and so finds nothing. The
        /// other methods call this before splicing a table name into their SQL.
        /// </summary>
        public static bool DoesTableExist(string tableName)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string queryString = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@tableName";
            using (SqlCeCommand cmd = new SqlCeCommand(queryString, conn))
            {
                cmd.Parameters.AddWithValue("@tableName", tableName ?? String.Empty);
                using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                {
                    if (reader.Read())
                        return true;
                    return false;
                }
            }
        }

        /// <summary>
        /// Check to see if a column exists in the reported fields
        /// of a query.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static bool DoesColumnExistInTable(string tableName, string columnName)
        {
            // WHERE 0=1 returns no rows, but the reader still reports every column of the table,
            // so names are checked without fetching data. CompareTo is culture-based and
            // case-sensitive, so "id" does not match a column named "ID".
            if (!DoesTableExist(tableName))
                return false;
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string queryString = String.Format("SELECT * FROM {0} WHERE 0=1", tableName);
            using (SqlCeCommand cmd = new SqlCeCommand(queryString, conn))
            {
                using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                {
                    int fieldCount = reader.FieldCount;
                    for (int i = 0; i < fieldCount; i++)
                        if (reader.GetName(i).CompareTo(columnName) == 0)
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check to see if any column exists in the reported field of a query that
        /// ends with the specified string.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="endWith"></param>
        /// <returns></returns>
        public static bool DoesAnyColumnNameInTableEndWith(string tableName, string endWith)
        {
            // Uses the same zero-row schema query, but the suffix test ignores case. For example,
            // a column "_ParentOid" matches an endWith of "oid".
            if (!DoesTableExist(tableName))
                return false;
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string queryString = String.Format("SELECT * FROM {0} WHERE 0=1", tableName);
            using (SqlCeCommand cmd = new SqlCeCommand(queryString, conn))
            {
                using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                {
                    int fieldCount = reader.FieldCount;
                    for (int i = 0; i < fieldCount; i++)
                        if (reader.GetName(i).EndsWith(endWith, StringComparison.CurrentCultureIgnoreCase))
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns column names in the order the reader reports them. A missing table gives an
        /// empty list, not null.
        /// </summary>
        public static List<string> GetColumnNamesFromTable(string tableName)
        {
            List<string> results = new List<string>();
            if (!DoesTableExist(tableName))
                return results;
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string queryString = String.Format("SELECT * FROM {0} WHERE 0=1", tableName);
            using (SqlCeCommand cmd = new SqlCeCommand(queryString, conn))
            {
                using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                {
                    int fieldCount = reader.FieldCount;
                    for (int i = 0; i < fieldCount; i++)
                        results.Add(reader.GetName(i));
                }
            }
            return results;
        }

        /// <summary>
        /// The first field definition of the recordset is taken as the key column. For a recordset
        /// named Poles whose first field is PolesOid, oid 12 gives "DELETE Poles WHERE
        /// PolesOid=12".
        /// </summary>
        public static void DeleteRecord(Recordset recordset, int oid)
        {
            string tableName = recordset.GetRsetName();
            string oidName = recordset.GetFields()[0].CGFieldUID;

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string cmdText = String.Format("DELETE {0} WHERE {1}={2}", tableName, oidName, oid);
            using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes every row but keeps the table. There is no existence check, so a missing table
        /// makes ExecuteNonQuery throw.
        /// </summary>
        public static void DeleteAllRecordsInTable(string tableName)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmd = new SqlCeCommand(String.Format("DELETE FROM {0}", tableName), conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Tries tableName1 before tableName2, and the first table holding the ID wins and supplies
        /// parentID.
        /// </summary>
        public static bool CanLink(string tableName1, string tableName2, string idFieldName,
            string id, string parentIDFieldName, ref string parentID)
        {
            //see if can find parent/child even though contains parentidfieldname, might be default/invalid
            if (GetParentIDFromID(tableName1, idFieldName, id, parentIDFieldName, ref parentID))
                return true;
            if (GetParentIDFromID(tableName2, idFieldName, id, parentIDFieldName, ref parentID))
                return true;
            return false;
        }

        /// <summary>
        /// Searches tableName1 first. On success, tableName names the table where the ID was found
        /// and oid holds its value; on failure both refs are left as they were.
        /// </summary>
        public static bool GetTableNameAndOidFromId(string tableName1, string tableName2,
    string idFieldName, string id, string oidFieldName, ref string tableName, ref int oid)
        {
            if (GetOidFromID(tableName1, idFieldName, id, oidFieldName, ref oid))
            {
                tableName = tableName1;
                return true;
            }
            if (GetOidFromID(tableName2, idFieldName, id, oidFieldName, ref oid))
            {
                tableName = tableName2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the first matching row only. Any exception, such as a wrong column name or a value
        /// that is not an int, is caught and gives false. oid changes only when true is returned.
        /// </summary>
        public static bool GetOidFromID(string tableName, string idFieldName,
            string id, string oidFieldName, ref int oid)
        {
            try
            {
                if (!DoesTableExist(tableName))
                    return false;
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("SELECT {0} FROM {1} WHERE {2}=@id", oidFieldName, tableName, idFieldName);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@id", id ?? String.Empty);
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            oid = reader.GetInt32(0);
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception) { }
            return false;
        }

        /// <summary>
        /// A matching row returns true even when its parent column is null, because
        /// SafeDataReader.GetString gives an empty string for null. parentID is left unchanged when
        /// no row matches or the query fails.
        /// </summary>
        public static bool GetParentIDFromID(string tableName, string idFieldName,
            string id, string parentIDFieldName, ref string parentID)
        {
            try
            {
                if (!DoesTableExist(tableName))
                    return false;
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("SELECT {0} FROM {1} WHERE {2}=@id", parentIDFieldName, tableName, idFieldName);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@id", id ?? String.Empty);
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            parentID = reader.GetString(0);
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception) { }
            return false;
        }

        /// <summary>
        /// Checks tableName1 before tableName2 and throws MobileException when neither table holds
        /// the oid.
        /// </summary>
        public static string GetTableNameFromOid(string tableName1, string tableName2, string oidFieldName, int oid)
        {
            if (IsOidInTable(tableName1, oidFieldName, oid))
                return tableName1;
            if (IsOidInTable(tableName2, oidFieldName, oid))
                return tableName2;
            throw new MobileException("Unable to find record");
        }

        /// <summary>
        /// Counts rows whose oid column equals the given oid, and any count above zero means
        /// present. Errors are caught and give false.
        /// </summary>
        public static bool IsOidInTable(string tableName, string oidFieldName, int oid)
        {
            try
            {
                if (!DoesTableExist(tableName))
                    return false;
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("SELECT COUNT({0}) FROM {1} WHERE {0}={2}", oidFieldName, tableName, oid);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                            if (reader.GetInt32(0) > 0)
                                return true;
                    }
                }
            }
            catch (System.Exception) { }
            return false;
        }

        /// <summary>
        /// The ID column is "_ID", or "_WorksheetID" for "_cgWorksheets", and the oid column is the
        /// table name plus "Oid". A "&lt;table&gt;Lookup" table is preferred when it exists; for
        /// "_cgWorksheets" and oid 5 the query is "SELECT _WorksheetID FROM _cgWorksheetsLookup
        /// WHERE _cgWorksheetsOid=5". If the lookup table exists but has no matching row, the base
        /// table is not tried. The result is "" when nothing matches or a query fails.
        /// </summary>
        public static string GetIdFromOid(string tableName, int oid)
        {
            string ID = "";
            string idFieldName = "_ID";
            if (tableName == "_cgWorksheets")
                idFieldName = "_WorksheetID";
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                if (DoesTableExist(string.Format("{0}Lookup", tableName)))
                {
                    string cmdText = String.Format("SELECT {0} FROM {1}Lookup WHERE {1}Oid={2}", idFieldName, tableName, oid);

                    using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                    {
                        using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            if (reader.Read())
                            {
                                ID = reader.GetString(idFieldName);
                                return ID;
                            }
                        }
                    }
                }
                else if (DoesTableExist(tableName))
                {
                    string cmdText = String.Format("SELECT {0} FROM {1} WHERE {1}Oid={2}", idFieldName, tableName, oid);

                    using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                    {
                        using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            if (reader.Read())
                            {
                                ID = reader.GetString(idFieldName);
                                return ID;
                            }
                        }
                    }
                }
                return ID;
            }
            catch (System.Exception) { return ID; }
        }

        /// <summary>
        /// Uses the same column and Lookup-table choice as GetIdFromOid, but matches on the ID
        /// value through a parameter. True means at least one row holds that ID.
        /// </summary>
        public static bool Exists(string tableName, string value)
        {
            string idFieldName = "_ID";
            if (tableName == "_cgWorksheets")
                idFieldName = "_WorksheetID";
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                if (DoesTableExist(string.Format("{0}Lookup", tableName)))
                {
                    string cmdText = String.Format("SELECT {0} FROM {1}Lookup WHERE {0}=@value", idFieldName, tableName);
                    using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                    {
                        cmd.Parameters.AddWithValue("@value", value ?? String.Empty);
                        using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            if (reader.Read())
                                return true;
                        }
                    }
                }
                else if (DoesTableExist(tableName))
                {
                    string cmdText = String.Format("SELECT {0} FROM {1} WHERE {0}=@value", idFieldName, tableName);
                    using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                    {
                        cmd.Parameters.AddWithValue("@value", value ?? String.Empty);
                        using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            if (reader.Read())
                                return true;
                        }
                    }
                }
                return false;
            }
            catch (System.Exception) { return false; }
        }

        /// <summary>
        /// Returns the _ID of the signal group row with this oid, or "" when the table is missing,
        /// no row matches or the query fails.
        /// </summary>
        private static string GetSignalGroupFromOid(int oid)
        {
            if (!DatabaseUtilities.DoesTableExist("_cgSignalGroups"))
                return "";
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("Select _ID FROM _cgSignalGroups WHERE _cgSignalGroupsOid={0}", oid);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            return reader.GetString(0);
                        }
                    }
                }
                return "";
            }
            catch (System.Exception) { return ""; }
        }

        /// <summary>
        /// Resolves in two steps: the link table maps the inspection oid to a signal group oid,
        /// then GetSignalGroupFromOid turns that oid into the group's _ID. An empty result means
        /// either step found nothing.
        /// </summary>
        private static string GetSignalGroupFromInspectOid(int inspectOid)
        {
            if (!DoesTableExist("_cgSignalGroups_cgInspections"))
                return "";
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("Select _cgSignalGroupsOid FROM _cgSignalGroups_cgInspections WHERE _cgInspectionsOid={0}", inspectOid);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            return GetSignalGroupFromOid(reader.GetInt32(0));
                        }
                    }
                }
                return "";
            }
            catch (System.Exception) { return ""; }
        }

        /// <summary>
        /// True only when one row of the table has both the given _SignalGroup and the given _ID.
        /// </summary>
        private static bool IsEquipInGroup(string tableName, string equipID, string signalGroup)
        {
            if (!DoesTableExist(tableName))
                return false;
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("Select _SignalGroup FROM {0} WHERE (_SignalGroup=@signalGroup) AND (_ID=@equipID)", tableName);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@signalGroup", signalGroup ?? String.Empty);
                    cmd.Parameters.AddWithValue("@equipID", equipID ?? String.Empty);
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (System.Exception) { return false; }
        }

        /// <summary>
        /// An inspection with no resolvable signal group returns false before any equipment query.
        /// equipType must exactly match one of the listed labels, with case mattering, to pick its
        /// lookup table. Any other label returns false.
        /// </summary>
        public static bool IsEquipInSignalGroup(string equipID, string equipType, int inspectOid)
        {
            string signalGroup = GetSignalGroupFromInspectOid(inspectOid);
            if (String.IsNullOrEmpty(signalGroup))
                return false;
            switch (equipType)
            {
                case "Controller":
                    return IsEquipInGroup("_cgControllersLookup", equipID, signalGroup);
                case "Detector":
                    return IsEquipInGroup("_cgDetectorsLookup", equipID, signalGroup);
                case "Support":
                    return IsEquipInGroup("_cgSupportsLookup", equipID, signalGroup);
                case "Conflict Monitor":
                    return IsEquipInGroup("_cgConflictMonitorsLookup", equipID, signalGroup);
                case "Head Unit":
                    return IsEquipInGroup("_cgHeadUnitsLookup", equipID, signalGroup);
                case "Auxiliary Equipment":
                    return IsEquipInGroup("_cgAuxiliaryEquipmentLookup", equipID, signalGroup);
                default:
                    break;
            }
            return false;
        }


        /// <summary>
        /// Binds both parameters whether or not the statement text uses them. Errors are caught so
        /// that one failed update does not stop the remaining statements.
        /// </summary>
        private static void ExecuteNonQuery(SqlCeConnection conn, string cmdText, string closeDateTime, string workOrderID)
        {
            try
            {
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    cmd.Parameters.AddWithValue("@closeDateTime", closeDateTime ?? String.Empty);
                    cmd.Parameters.AddWithValue("@workOrderID", workOrderID ?? String.Empty);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// For each editable recordset whose name ends in "_cgEvents", two updates run in order.
        /// The first gives rows with neither a start nor an end both times set to closeDateTime.
        /// The second sets the end on rows still open. In the reverse order, the second update
        /// would end never-started rows first, so the start-filling update would then find nothing
        /// and leave _WhenStarted null. When completed is true, both updates also set _Completed=1,
        /// and every touched row gets updated=1.
        /// </summary>
        public static void CloseAssociatedAssetEvents(string workOrderID, string closeDateTime, bool completed)
        {
            List<Recordset> recordsets = MobileApp.GetServiceMgr().GetService<IProductsService>().GetAllEditableRecordsets();
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            foreach (Recordset recordset in recordsets)
            {
                if (recordset.GetRsetName().EndsWith("_cgEvents"))
                {
                    if (completed)
                    {

                        ExecuteNonQuery(conn, String.Format("UPDATE {0} SET _Completed=1, _WhenStarted=@closeDateTime, _WhenEnded=@closeDateTime, updated=1 WHERE (_WorkOrder=@workOrderID) and (_WhenEnded is null) and (_WhenStarted is null)", recordset.GetRsetName()), closeDateTime, workOrderID);
                        ExecuteNonQuery(conn, String.Format("UPDATE {0} SET _Completed=1, _WhenEnded=@closeDateTime, updated=1 WHERE (_WorkOrder=@workOrderID) and (_WhenEnded is null)", recordset.GetRsetName()), closeDateTime, workOrderID);
                    }
                    else
                    {
                        ExecuteNonQuery(conn, String.Format("UPDATE {0} SET _WhenStarted=@closeDateTime, _WhenEnded=@closeDateTime, updated=1 WHERE (_WorkOrder=@workOrderID) and (_WhenEnded is null) and (_WhenStarted is null)", recordset.GetRsetName()), closeDateTime, workOrderID);
                        ExecuteNonQuery(conn, String.Format("UPDATE {0} SET _WhenEnded=@closeDateTime, updated=1 WHERE (_WorkOrder=@workOrderID) and (_WhenEnded is null)", recordset.GetRsetName()), closeDateTime, workOrderID);
                    }
                }
            }
        }
        
        /// <summary>
        /// Strips one leading underscore from each field UID before comparing, so "_ID" matches
        /// "ID". For "_cgWorksheets" the field looked for is "WorksheetID". The match is
        /// case-sensitive.
        /// </summary>
        private static bool CheckIfRecordsetHasID(Recordset recordset)
        {
            List<FieldDefinition> fields = recordset.GetFields();
            string idName = "ID";
            if (recordset.GetRsetName() == "_cgWorksheets")
                idName = "WorksheetID";
            foreach (FieldDefinition field in fields)
            {
                string fieldName = field.CGFieldUID;
                if (fieldName.StartsWith("_"))
                    fieldName = fieldName.Substring(1);
                if (fieldName == idName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the editable recordsets for one that lists a child of the same runtime type as the
        /// given recordset. The first such parent that has an ID field supplies the ID for
        /// parentOid through GetIdFromOid. A parent without an ID field is skipped and the search
        /// goes on. The result is "" when no parent qualifies.
        /// </summary>
        public static string GetTopLevelParentIDFromRecordset(Recordset recordset, int parentOid)
        {
            List<Recordset> recordsets = MobileApp.GetServiceMgr().GetService<IProductsService>().GetAllEditableRecordsets();
            foreach (Recordset rset in recordsets)
            {
                List<Recordset> childRsets = rset.GetChildRsets();
                if (childRsets != null)
                {
                    foreach (Recordset childRset in childRsets)
                    {
                        if (childRset.GetType().FullName == recordset.GetType().FullName)
                        {
                            if (CheckIfRecordsetHasID(rset))
                                return GetIdFromOid(rset.GetRsetName(), parentOid);
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Reads the named column from the first row with the given oid. The result is "" when
        /// there is no row or the query throws.
        /// </summary>
        public static string GetTopLevelShareLink(string tableName, string columnName, string oidColumnName, int oid)
        {
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("SELECT {0} FROM {1} WHERE {2}={3}", columnName, tableName, oidColumnName, oid);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            return reader.GetString(0);
                        }
                    }
                }
            }
            catch (System.Exception) { }
            return "";
        }

        /// <summary>
        /// Returns the _Attachment value of the row with this oid, or "" when no row matches or the
        /// query fails.
        /// </summary>
        public static string GetAttachmentPath(string tableName,  int oid, string oidColumnName)
        {
            string attachmentRoot = "";
            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string cmdText = String.Format("SELECT _Attachment FROM {0} WHERE {1}={2}", tableName, oidColumnName, oid);
                using (SqlCeCommand cmd = new SqlCeCommand(cmdText, conn))
                {
                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            attachmentRoot = reader.GetString("_Attachment");
                        }
                    }
                }
            }
            catch (System.Exception) { }
            return attachmentRoot;
        }
    }
}
