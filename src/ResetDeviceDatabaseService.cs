using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using Microsoft.Win32;
using System.Data;
using Csla.Data;
using System.Data.Common;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Wipes local data: record tables, carryover entries, recent-item lists and product lists, and
	/// optionally lookup data.
	/// </summary>
	public class ResetDeviceDatabaseService
	{
        #region CleanDatabase Helpers

            /// <summary>
            /// The table name is concatenated into the SQL, so it must be a real table name taken
            /// from the schema or recordset definitions.
            /// </summary>
            private static void DeleteRecordsInTable(string tableName)
            {
                SqlCeConnection con = DbaseConnManager.GetConnection();
                using(SqlCeCommand cmd = new SqlCeCommand("DELETE FROM " + tableName, con))
                {
                    cmd.ExecuteNonQuery();
                }
            }

        #endregion

        #region ClearDatabase Helpers

            /// <summary>
            /// This method does not clear the SimpleLookup and Settings tables.
            /// </summary>
            public static void CleanDatabase()
            {
                CleanTables(false);
                MobileApp.GetServiceMgr().GetService<ICarryoverService>().ResetEntries();
                ResetMRULists();
                MobileApp.GetServiceMgr().GetService<IProductsService>().ClearLists();
            }

            /// <summary>
            /// Full reset: every table except SimpleLookup and Settings is emptied, and then
            /// SimpleLookup is emptied as well.
            /// </summary>
            public static void ClearDatabase()
            {
                CleanTables(true);
                MobileApp.GetServiceMgr().GetService<ICarryoverService>().ResetEntries();
                ResetMRULists();
                MobileApp.GetServiceMgr().GetService<IProductsService>().ClearLists();
                CleanSimpleLookups();
            }

            private static List<string> GetListOfSimpleLookups()
            {
                List<string> list = new List<string>();

                SqlCeConnection con = DbaseConnManager.GetConnection();

                string statement = "select distinct lookuptype from simplelookup";
                using (SqlCeCommand cmd = new SqlCeCommand(statement, con))
                {
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while(dr.Read())
                        {
                            list.Add(dr.GetString(0));
                        }
                    }
                }

                return list;
            }

            private static void PurgeSimpleLookup(string lookupName)
            {
                SqlCeConnection con = DbaseConnManager.GetConnection();

                string statement = "DELETE FROM SIMPLELOOKUP WHERE LookupType=@lookupType";
                using (SqlCeCommand cmd = new SqlCeCommand(statement, con))
                {
                    cmd.Parameters.AddWithValue("@lookupType", (object)lookupName ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
            }

            /// <summary>
            /// Deletes only lookup types present in the database but no longer defined by the
            /// lookup manager; types still defined are kept.
            /// </summary>
            public static void PurgeSimpleLookups()
            {
                List<string> lookups = GetListOfSimpleLookups();
                LookupTable[] list = MobileApp.GetServiceMgr().GetService<ISimpleLookupManager>().GetLookupTables();

                foreach (LookupTable lookupTable in list)
                {
                    // Remove drops only the first match, but the query uses DISTINCT, so each type
                    // appears once.
                    lookups.Remove(lookupTable.tableName);
                }

                foreach (string lookup in lookups)
                {
                    PurgeSimpleLookup(lookup);
                }

                // Resets the manager so its cached lookups match the rows left in the table.
                MobileApp.GetServiceMgr().GetService<ISimpleLookupManager>().Reset();
            }

            public static void CleanSimpleLookups()
            {
                DeleteRecordsInTable("SimpleLookup");
                MobileApp.GetServiceMgr().GetService<ISimpleLookupManager>().Reset();

                // Clearing LastSync along with the lookups makes the next sync behave as if the
                // device had never synced.
                Settings.SetSetting("NewEventActivity", "");
                Settings.SetSetting("NewEventWho", "");
                Settings.SetSetting("LastSync", "");

            }
            
            /// <summary>
            /// When false, only the tables listed in product sync packets are emptied; when true,
            /// every table in the schema is emptied except SimpleLookup and Settings.
            /// </summary>
            private static void CleanTables(bool deleteReferenceData)
            {
                if (deleteReferenceData == false)
                {
                    IProductsService productSvc = MobileApp.GetServiceMgr().GetService<IProductsService>();
                    List<SyncPacket> packets = new List<SyncPacket>();
                    productSvc.GetSyncPackets(packets);

                    foreach (SyncPacket packet in packets)
                    {
                        foreach (Recordset tmpRset in packet.Recordsets)
                        {
                            DeleteRecordsInTable(tmpRset.GetRsetName());
                        }
                    }
                }
                else // get a list of all tables and delete them all.
                {
                    SqlCeConnection con = DbaseConnManager.GetConnection();

                    string statement = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
                    using (SqlCeCommand cmd = new SqlCeCommand(statement, con))
                    {
                        using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                        {
                            while (dr.Read())
                            {
                                // Lower-cased so the exclusion check below matches regardless of
                                // how the schema reports case.
                                string tableName = dr.GetString(0).ToLower();
                                // will not delete SimpleLookup or Settings
                                if (tableName.CompareTo("simplelookup") != 0 &&
                                    tableName.CompareTo("settings") != 0)
                                {
                                    DeleteRecordsInTable(tableName);
                                }
                            }
                        }
                    }
                }
            }

        #endregion

            /// <summary>
            /// Recent-item lists are stored as Settings rows whose name starts with "Recent".
            /// </summary>
            public static void ResetMRULists()
            {
                SqlCeConnection con = DbaseConnManager.GetConnection();
                using (SqlCeCommand cmd = new SqlCeCommand(
                    "DELETE FROM settings where setting LIKE 'Recent%'", con))
                {
                    cmd.ExecuteNonQuery();
                }
            }
    }
}
