using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using Csla;
using Csla.Data;
using System.Data.SqlServerCe;
using System.Data;
using System.Text;
using QuateRio.Mobile.MobileWebService;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Base class for product sync components.
    /// </summary>
    public class SyncService
    {
        /// <summary>
        /// Data classification for library (reference) data.
        /// </summary>
        private const int DATACLASSIFICATION_LIBRARY = 0;

        /// <summary>
        /// Data classification for editable tables.
        /// </summary>
        private const int DATACLASSIFICATION_EDITABLETABLE = 1;

        /// <summary>
        /// Data classification for anti tables (rset lookup tables).
        /// </summary>
        private const int DATACLASSIFICATION_ANTITABLE = 2;

        /// <summary>
        /// Data classification for other data.
        /// </summary>
        private const int DATACLASSIFICATION_OTHER = 3;

        /// <summary>
        /// The remote service used for syncing.
        /// </summary>
        protected MobileWebService.MobileService remoteService;

        /// <summary>
        /// Is the URL valid.
        /// </summary>
        protected bool urlValid;

        /// <summary>
        /// Used to cancell the sync operation.
        /// </summary>
        protected bool cancelSync;

        /// <summary>
        /// Sync Results
        /// </summary>
        protected SyncResults syncResults = new SyncResults();

        /// <summary>
        /// Setup state of the device.
        /// </summary>
        protected int deviceSetupState = 2;

        /// <summary>
        /// syncPackets
        /// </summary>
        protected List<SyncPacket> syncPackets = new List<SyncPacket>();

        /// <summary>
        /// The business object used for lookups.
        /// </summary>
        protected ISimpleLookupManager lookupManager;

        protected ICoordinateTransformService coordinateTransformService;

        protected IProductsService productsService;

		protected List<Recordset> customLookups = new List<Recordset>();

		protected List<Recordset> rsetLookups = new List<Recordset>();

		protected List<Recordset> ratesRsets = new List<Recordset>();

		protected List<Recordset> allEditableRsets = new List<Recordset>();

        /// <summary>
        /// Update callback to allow forms can update names on the screen.
        /// </summary>
        private UpdateActionHandler updateActionHandler;

        private bool attachmentErrors;

        /// <summary>
        /// Dictionary containing all of the shared recordset deleters
        /// </summary>
        private SharedRsetDeleterList sharedRsetDeleterList = new SharedRsetDeleterList();

        /// <summary>
        /// Sync only form definitions.
        /// </summary>
        private bool syncFormsOnly = false;

        /// <summary>
        /// Constructor for the SyncService.  Initializes the remote service.
        /// </summary>
        public SyncService(ISimpleLookupManager lookupManager, IProductsService productsService, ICoordinateTransformService coordinateTransformService)
        {
            this.lookupManager = lookupManager;
            this.productsService = productsService;
            this.coordinateTransformService = coordinateTransformService;

            remoteService = new QuateRio.Mobile.MobileWebService.MobileService();
            //Web services setting string comes from .config file
            string webServiceSetting = Settings.GetSetting("MobileServer");

            try
            {
                // Setting Url can throw for a bad setting. In that case StartSync and EndSync
                // return without contacting the server.
                remoteService.Url = webServiceSetting;
                urlValid = true;
            }
            catch (System.Exception)
            {
                urlValid = false;
            }
        }

        /// <summary>
        /// Return remote service.
        /// </summary>
        public QuateRio.Mobile.MobileWebService.MobileService RemoteService
        {
            get { return remoteService; }
        }

        /// <summary>
        /// Return syncFormsOnly.
        /// </summary>
        public bool SyncFormsOnly
        {
            get { return syncFormsOnly; }
            set { syncFormsOnly = value; }
        }

        /// <summary>
        /// Assigns/returns the syncResults of the sync operation.
        /// </summary>
        public SyncResults SyncResults
        {
            get { return syncResults; }
        }

        /// <summary>
        /// Event used to allow other forms to know when
        /// the update class has updated a name.
        /// </summary>
        public event UpdateActionHandler UpdateAction
        {
            // The add and remove accessors are synchronized, so subscribers can change from other
            // threads while the sync runs.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                updateActionHandler += value;	// register the event
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                updateActionHandler -= value;	// unregister the event
            }
        }

        /// <summary>
        /// Get the lookup manager
        /// </summary>
        public ISimpleLookupManager LookupManager
        {
            get
            {
                return lookupManager;
            }
        }

        /// <summary>
        /// Start the synchronzation with the server.
        /// </summary>
        public bool StartSync(ref string nowServing, ref string action)
        {
            try
            {
                // The local connection is closed and memory collected before the long web calls.
                DbaseConnManager.CloseConnection();
                System.GC.Collect();
                // The start call is allowed two minutes. Each later call sets its own timeout.
                remoteService.Timeout = 120000;

                if (!urlValid)
                {
                    return false;
                }

                int setupState = remoteService.StartSync(
                    DeviceID.GetDeviceID(),
                    DeviceMacAddress.GetDeviceMacAddress(),
                    ref nowServing,
                    ref action);

                // -1 means the server refused the sync. 2 means the device must be set up again.
                // Other states are kept, and SetDevice reports the device only for state 1.
                if (setupState == -1)
                {
                    return false;
                }

                if (setupState == 2)
                {
                    throw new MobileException("This device needs to be setup again in Navigator Administrator.");
                }

                deviceSetupState = setupState;

                return true;
            }
            catch (System.Net.WebException webEx)
            {
                throw new MobileException(WebException.Parse(webEx));
            }
            catch (System.InvalidOperationException)
            {
                throw new MobileException("Unable to connect to the mobile server.");
            }
            catch (System.Exception ex)
            {
                throw new MobileException("Unable to connect to the mobile server. " + ex.Message);
            }
        }

        /// <summary>
        /// Ends the synchronization with the server.
        /// </summary>
        public void EndSync()
        {
            try
            {
                // EndSync swallows every error, so it can be called after a failed sync.
                DbaseConnManager.CloseConnection();
                remoteService.Timeout = 10000;
                
				if (!urlValid)
                {
                    return;
                }

                remoteService.EndSync(DeviceID.GetDeviceID());
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Cancel the sync.
        /// </summary>
        public void CancelSync()
        {
            cancelSync = true;
        }

        /// <summary>
        /// Check if the sync should be cancelled.
        /// If it is cancelled, any updates that have not been completed should be removed from the basemap directory.
        /// </summary>
        private void CheckIfSyncCancelled()
        {
            // Cancelling during a basemap download puts the previous basemap back. The partial
            // files in BaseMapDir are removed, the copy kept in TempBaseMapDir is restored, and
            // then the temp directory is removed. The exception is thrown whether or not a temp
            // directory existed.
            if (cancelSync)
            {
                if (Directory.Exists(DirectoryService.TempBaseMapDir))
                {
                    CleanUpDir(DirectoryService.BaseMapDir);
                    CopyFromTempToBaseMapDir();
                    CleanUpDir(DirectoryService.TempBaseMapDir);
                    Directory.Delete(DirectoryService.TempBaseMapDir);
                }
                throw new MobileException("Sync Cancelled");
            }
        }

        /// <summary>
        /// Send Device Information to the server
        /// </summary>
        public void SetDevice()
        {
            if (deviceSetupState == 1)
            {
                remoteService.Timeout = 10000;
                remoteService.SetDevice(DeviceID.GetDeviceID(),
                    DeviceMacAddress.GetDeviceMacAddress());
            }
        }

        /// <summary>
        /// Add Errors to syncResults.
        /// </summary>
        public void AddError(string message)
        {
            this.syncResults.Add(new SyncError("", "", "", 0, message, "Sync Failed", 0, 0, 0));
        }

        /// <summary>
        /// Determine if errors occurred based on entries in syncResults.
        /// </summary>
        public bool DidErrorsOccur()
        {
            return this.syncResults.ErrorsOccurred();
        }

        /// <summary>
        /// Save syncResults.
        /// </summary>
        public void SaveSyncResults()
        {
            syncResults.Save();
        }

        /// <summary>
        /// Change the action handler.
        /// </summary>
        /// <param name="newAction">The new action to set.</param>
        public void ChangeAction(string newAction)
        {
            UpdateActionHandler handler = updateActionHandler;
            if (handler != null)
                handler(newAction);
        }

        /// <summary>
        /// Get coordinate transformation settings from Navigator for the device. 
        /// These settings are stored on the mobile device.
        /// </summary>		
        public void GetCoordinateTransformationSettings()
        {
            CheckIfSyncCancelled();
            bool isLatLon = true;
            int datum = 0;
            int grid = 0;
            string zone = "";
            int units = 0;

            remoteService.Timeout = 10000;
            remoteService.GetCoordinateTransformSettings(
                DeviceID.GetDeviceID(),
                ref isLatLon,
                ref datum,
                ref grid,
                ref zone,
                ref units);

            Settings.SetBoolSetting("CoordTransIsLatLon", isLatLon);
            Settings.SetSetting("CoordTransDatum", datum.ToString());
            Settings.SetSetting("CoordTransGrid", grid.ToString());
            Settings.SetSetting("CoordTransZone", zone);
            Settings.SetSetting("CoordTransUnits", units.ToString());

            coordinateTransformService.ResetSettings();
        }

        /// <summary>
        /// Calculates the timeout based on the number of records to insert or update.
        /// </summary>
        /// <param name="numRecords">The number of records to insert or update.</param>
        protected int CalcInsertUpdateTimeout(int numRecords)
        {
            if (numRecords > 1)
            {
                // Allows 40 s for the first record plus 20 s for each further record. For example,
                // 5 records give 40000 + 4 * 20000 = 120000 ms. The count is the whole table, even
                // though the rows are sent in batches.
                return 40000 + (20000 * (numRecords - 1));
            }

            return 40000;
        }

        /// <summary>
        /// Get the name of the class based on the table name
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <returns>class name</returns>
        private static string GetClassName(string tableName)
        {
            // For example, "_cgMaterials_cgLog" gives "MaterialsLog": every "_cg" is removed, then
            // every remaining underscore.
            string temp = tableName.Replace("_cg", "");
            return temp.Replace("_", "");
        }

        /// <summary>
        /// Add rows from the server to syncResults based on information about 
        /// the row and an associated error.  This is used when a new record
        /// or a modified record is uploaded.
        /// </summary>
        /// <param name="errors">The data table containing the errors strings.</param>
        /// <param name="recordset">What this record belongs to.</param>
        /// <param name="errorSummary">A description of what was being done to the record when the error occurred: "Uploading a new point feature class".</param>
        protected void AddErrors(DataTable errors, Recordset recordset, string errorSummary)
        {
            if (errors == null)
            {
                return;
            }

            if (errors.Rows.Count == 0)
            {
                return;
            }

            string rsetName = recordset.GetRsetName();
            // The first field is taken as the record's oid column.
            string oidFieldName = recordset.GetFields()[0].CGFieldUID;
            string shareName = recordset.GetShareName();
            string conceptualName = recordset.GetConceptualName();
            string className = GetClassName(shareName);

            // The editable recordsets are loaded once on first use and cached in the field.
            if (allEditableRsets.Count == 0)
            {
                allEditableRsets = productsService.GetAllEditableRecordsets();
            }

            foreach (DataRow dr in errors.Rows)
            {
                // Each error row must carry OID, Message, Level, Type and ID as int, int, int, int
                // and string in the cast types below. A different type throws
                // InvalidCastException.
                int oid = (int)dr["OID"];
                string msg = (string)dr["Message"];
                int level = (int)dr["Level"];
                int type = (int)dr["Type"];
                int id = (int)dr["ID"];

                // We will use the correct class name from the product for display
                // purposes.
                foreach (Recordset curRecordSet in allEditableRsets)
                {
                    if (curRecordSet.GetRsetName() == rsetName && curRecordSet.GetShareName() == shareName)
                    {
                        className = curRecordSet.GetType().Name;
                        // Drops the last nine characters of the recordset's type name to get the
                        // display class name.
                        className = className.Substring(0, className.Length - 9);
                        // A non-lookup match is final. For a rset lookup table, the search only
                        // stops at a match whose top-level share link is found, otherwise the last
                        // match wins.
                        if (curRecordSet.GetRecordsetType() != RecordsetType.EditableRsetLookupTable)
                        {
                            break;
                        }
                        string topLevelShareName = DatabaseUtilities.GetTopLevelShareLink(curRecordSet.GetRsetName(), curRecordSet.GetFields()[1].CGFieldUID, curRecordSet.GetFields()[0].CGFieldUID, oid);
                        if (!string.IsNullOrEmpty(topLevelShareName))
                        {
                            break;
                        }
                    }
                }
                

                MarkProblemRecord(oid, rsetName, oidFieldName);
                syncResults.Add(new SyncError(rsetName, className, conceptualName, oid, msg, errorSummary, level, type, id));
            }
        }

        /// <summary>
        /// Updates new records on the mobile device based on information on the server
        /// after a successful upload of a new record.
        /// </summary>
        /// <param name="changedRecords">A data table containing information in the form: oldUniqueNumber, newUniqueNumber, tableName.</param>
        protected void UpdateChangedRecords(DataTable changedRecords)
        {
            if (changedRecords == null)
            {
                return;
            }

            string oldValue = string.Empty;
            string newValue = string.Empty;
            string tableName = string.Empty;
            string oidFieldName = "_ID";
            bool isFirstRow = true;

            foreach (DataRow dr in changedRecords.Rows)
            {
                oldValue = (string)dr["OldID"];
                newValue = (string)dr["NewID"];
                tableName = (string)dr["TableName"];

                // Changed-record rows for tables that are not editable rsets are skipped.
                if (!IsEditableRsetTable(tableName))
                {
                    continue;
                }

                // The choice between _ID and _WorksheetID is made from the first editable row and
                // then used for every later row in the call, whatever table it belongs to.
                if (isFirstRow)
                {
                    // Older tables may still use the worksheet id as the unique field.
                    if (!DatabaseUtilities.DoesColumnExistInTable(tableName, "_ID"))
                    {
                        oidFieldName = "_WorksheetID";
                    }
                    isFirstRow = false;
                }

                // The local key is renamed first, then every reference to the old value is
                // cascaded to the new one.
                UpdateAutonumberedFields(tableName, oidFieldName, oldValue, newValue);
                CascadeUpdateEngine.UpdateReferences(tableName, oidFieldName, oldValue, newValue);
            }
        }

        /// <summary>
        /// Determines whether a table name belongs to one of the editable recordsets on the device.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <returns>True if the table is an editable recordset table, otherwise false.</returns>
        private bool IsEditableRsetTable(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }

            if (allEditableRsets.Count == 0)
            {
                allEditableRsets = productsService.GetAllEditableRecordsets();
            }

            foreach (Recordset rset in allEditableRsets)
            {
                if (rset.GetRsetName() == tableName || rset.GetShareName() == tableName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Update the auto numbered field for a record that has been uploaded
        /// and changed.
        /// </summary>
        /// <param name="tableName">The name of the table of the field to change.</param>
        /// <param name="fieldName">The name of the field to change.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        protected void UpdateAutonumberedFields(string tableName, string fieldName, string oldValue, string newValue)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = "UPDATE {0} SET {1}={2} WHERE {1}={3}";
            strSQL = string.Format(strSQL, tableName, fieldName, DatabaseUtilities.FormatStringValue(newValue), DatabaseUtilities.FormatStringValue(oldValue));
            using (SqlCeCommand cmdUpdate = new SqlCeCommand(strSQL, conn))
            {
                cmdUpdate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Add a string to the insert string.
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <param name="CurRow">The current row.</param>
        /// <returns>String containing the value.</returns>
        protected string AddString(string fieldName, DataRow CurRow)
        {
            if (CurRow[fieldName] != DBNull.Value)
            {
                string temp = (string)CurRow[fieldName];
                if (temp.IndexOf("'") > -1)
                {
                    temp = temp.Replace("'", "''");
                }

                return "'" + temp + "'";
            }

            // A null value becomes the SQL keyword NULL. Quotes are doubled so the value stays a
            // single literal.
            return "NULL";
        }

        /// <summary>
        /// Add an integer to the insert string.
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <param name="CurRow">The current row.</param>
        /// <returns>String containing the value.</returns>
        protected string AddInteger(string fieldName, DataRow CurRow)
        {
            if (CurRow[fieldName] != DBNull.Value)
            {
                return ((int)CurRow[fieldName]).ToString();
            }

            return "NULL";
        }

        /// <summary>
        /// Add a double to the insert string.
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <param name="CurRow">The current row.</param>
        /// <returns>String containing the value.</returns>
        protected string AddDouble(string fieldName, DataRow CurRow)
        {
            if (CurRow[fieldName] != DBNull.Value)
            {
                return ((double)CurRow[fieldName]).ToString(CultureInfo.InvariantCulture);
            }

            return "NULL";
        }

        /// <summary>
        /// Set the current action so that the mobile server can report
        /// on the current action as requested.
        /// </summary>
        /// <param name="newAction">The new action.</param>
        protected void SetCurrentAction(string newAction)
        {
            // Progress reporting to the server is best-effort, and failures are ignored.
            try
            {
                remoteService.Timeout = 5000;
                remoteService.SetCurrentAction(DeviceID.GetDeviceID(), newAction);
            }
            catch (System.Exception)
            {
            }
        }

        //////////////////////////////
        //get-module-updates-section//
        //////////////////////////////
        /// <summary>
        /// Entry function to get module updates.
        /// </summary>
        /// <returns>true if there is at least one module change</returns>
        public bool GetModulesUpdates()
        {
            string nowServing = "Checking for Module Updates";
            ChangeAction(nowServing);

            string currentProductFilePath = DirectoryService.BinDir + "quaterio.mobile.dll";
            remoteService.Timeout = 90000;
            string rSetList = remoteService.GetRSetListToDownLoad(DeviceID.GetDeviceID());

            string[] editableRsets = rSetList.Split(',');

            bool moduleChanges = false;
            bool modulesAvailable = false;
            // Sized for the worst case of one entry per rset.
            string[] suffixPages = new string[editableRsets.Length];
            int suffixPageIndex = 0;
            
            // Form definitions are all downloaded again, so the old screens are removed first.
            DeleteAllFilesInDirectory(DirectoryService.ScreensDir, "*.*");

            foreach (string rSetID in editableRsets)
            {
                if (string.IsNullOrEmpty(rSetID))
                {
                    // A trailing or doubled comma yields an empty entry, and everything from there
                    // on is ignored.
                    break;
                }

                string[] parts = rSetID.Split(':');
                string rSetUID = parts[0];
                string pageName = GetPageName(rSetUID);
                string rSetConceptualName = pageName;
                if (parts.Length > 1)
                {
                    rSetConceptualName = parts[1];
                }

                // The forms-only mode fetches each form XML and counts it as success without
                // touching modules.
                if (syncFormsOnly)
                {
                    modulesAvailable = true;
                    GetXMLFile(rSetUID, rSetConceptualName);
                }
                else
                {
                    nowServing = "    Checking " + rSetConceptualName + " mobile module";
                    ChangeAction(nowServing);

                    remoteService.Timeout = 90000;
                    byte[] productBytes = remoteService.GetMobileModule(DeviceID.GetDeviceID(), rSetUID, currentProductFilePath);

                    if (productBytes != null)
                    {
                        //for things like the cgMaterials_cgLog rsets we will use the suffix name
                        //during the Upload process otherwise you can have trouble
                        //looking for these dll's since they have no suffix names
                        suffixPages[suffixPageIndex] = pageName;
                        suffixPageIndex++;

                        if (!Directory.Exists(DirectoryService.PendingDir))
                        {
                            Directory.CreateDirectory(DirectoryService.PendingDir);
                        }

                        string currentSuffixProductFilePath = DirectoryService.PendingDir + "Quaterio.Mobile." + pageName + ".Business.dll";
                        if (!File.Exists(currentSuffixProductFilePath))
                        {
                            // File.Open with Truncate needs an existing file, so an empty one is
                            // created first.
                            FileStream fileStream = File.Create(currentSuffixProductFilePath);
                            fileStream.Close();
                        }

                        using (BinaryWriter writer = new BinaryWriter(File.Open(currentSuffixProductFilePath, FileMode.Truncate)))
                        {
                            writer.Write(productBytes);
                        }
                        modulesAvailable = true;

                        //check for module changes
                        string comparisonSuffixPath = DirectoryService.BinDir + "Quaterio.Mobile." + pageName + ".Business.dll";
                        
                        if (File.Exists(comparisonSuffixPath))
                        {
                            // LoadFrom loads the installed assembly just to read its version.
                            Assembly currentModuleAssembly = System.Reflection.Assembly.LoadFrom(comparisonSuffixPath);
                            string currentModuleVersion = currentModuleAssembly.GetName().Version.ToString();
                            
                            remoteService.Timeout = 90000;
                            string newestModuleVersion = remoteService.GetModuleVersion(DeviceID.GetDeviceID(), rSetUID);
                            // The server version is lower-cased and compared with the local
                            // version string as text, so any difference counts as a change.
                            if (!string.IsNullOrEmpty(newestModuleVersion) && newestModuleVersion.ToLower() != currentModuleVersion)
                            {
                                nowServing = "    There is a change in the " + rSetConceptualName + " mobile module.";
                                ChangeAction(nowServing);

                                moduleChanges = true;
                            }
                        }

                        GetXMLFile(rSetUID, rSetConceptualName);
                    }
                    else
                    {
                        nowServing = "Unable to get " + rSetConceptualName + " mobile module.  The mobile form may need to be saved in Navigator.";
                        // A missing module stops the whole module check.
                        throw new MobileException(nowServing);
                    }
                }
            }

            FlexViewManager.Reset();

            // modulesAvailable is false only when no rset produced a module or form, including an empty rset
            // list.
            if (!modulesAvailable)
            {
                nowServing = "Error - no modules were available for download.";
                ChangeAction(nowServing);
                nowServing = "Try saving Mobile Form(s) in Navigator.";
                ChangeAction(nowServing);
                throw new MobileException("Error - no modules were available for download.  Try saving Mobile Form(s) in Navigator.");
            }
            else
            {
                // New dlls are reported if any version differed or the update service sees other
                // changes. Otherwise the pending directory is emptied.
                var newdlls = moduleChanges || MobileApp.GetServiceMgr().GetService<IUpdateService>().AreThereChanges();

                if (newdlls)
                {
                    nowServing = "    Updated mobile modules have been downloaded.";
                    ChangeAction(nowServing);
                }
                else
                {
                    MobileApp.GetServiceMgr().GetService<IUpdateService>().CleanPendingDir();
                    nowServing = "    No Module Updates";
                    ChangeAction(nowServing);
                }

                return newdlls;
            }
        }

        /// <summary>
        /// Get the name of the page for the mobile DLL stored on the mobile device (Business.dll).
        /// </summary>
        /// <param name="uid">The UID of the rset.</param>
        /// <returns>The name of the page.</returns>
        private static string GetPageName(string uid)
        {
            // "$\cg" is removed before "$\", so "$\cgWater" gives "Water" rather than "cgWater".
            uid = uid.Replace("$\\cg", "");
            uid = uid.Replace("$\\", "");

            return uid;
        }

        /// <summary>
        /// Remove backslash and space characters from the name to form
        /// the form name of the mobile module.
        /// </summary>
        /// <param name="uid">The UID of the rset.</param>
        /// <returns>The formated name of the page.</returns>
        private static string GetFormName(string uid)
        {
            // For example, "$\A\B C" gives "_ABC".
            uid = uid.Replace("$\\", "");
            uid = uid.Replace("\\", "");
            uid = uid.Replace(" ", "");

            return "_" + uid;
        }

        /// <summary>
        /// Get the Flex controls from the server and stores it in the mobile data directory (Screens Directory).
        /// </summary>
        /// <param name="rSetUID">The UID of the rset.</param>
        /// <param name="rSetConceptualName">The name of the rset.</param>
        public void GetXMLFile(string rSetUID, string rSetConceptualName)
        {
            string nowServing = String.Empty;
            remoteService.Timeout = 90000;

            nowServing = "    Checking " + rSetConceptualName + " mobile form";
            ChangeAction(nowServing);

            byte[] xmlBytes = remoteService.GetXMLFile(DeviceID.GetDeviceID(), rSetUID);
            if (xmlBytes == null)
            {
                nowServing = "    Unable to get " + rSetConceptualName + " mobile form";
                ChangeAction(nowServing);
                return;
            }

            if (!Directory.Exists(DirectoryService.ScreensDir))
            {
                Directory.CreateDirectory(DirectoryService.ScreensDir);
            }

            string xmlFileName = DirectoryService.ScreensDir + GetFormName(rSetUID) + ".xml";
            if (!File.Exists(xmlFileName))
            {
                FileStream fileStream = File.Create(xmlFileName);
                fileStream.Close();
            }
            else
            {
                FileInfo fileInfo = new FileInfo(xmlFileName);
                // Clears a read-only attribute so the file can be truncated.
                fileInfo.Attributes = FileAttributes.Normal;
            }

            // Same as for modules: Truncate requires that the file exists.
            using (BinaryWriter writer = new BinaryWriter(File.Open(xmlFileName, FileMode.Truncate)))
            {
                writer.Write(xmlBytes);
            }
        }


        /// <summary>
        /// Mark a record as a problem record and delete the inserted flag and updated flags.
        /// </summary>
        /// <param name="oid">Uniqueid of the record.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="oidFieldName">Name of the unique field.</param>
        protected void MarkProblemRecord(int oid, string tableName, string oidFieldName)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // saved=1 marks a row the server rejected. This protects it from deletion in
            // DeleteRecordsByOIDs and keeps its upload flags.
            string strSQL = "UPDATE " + tableName +" SET saved=1 WHERE " + oidFieldName + "={0}";
            strSQL = string.Format(strSQL, oid);
            using (SqlCeCommand cmdMarkBadRecord = new SqlCeCommand(strSQL, conn))
            {
                cmdMarkBadRecord.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Delete all inserted and updated flags for records in a table that are not marked as saved (code 1).
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        protected void RemoveInsertUpdateFlagsFromSyncedRecords(string tableName)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // Only rows without saved=1 count as synced. Problem rows keep their flags until
            // Download clears saved.
            string strSQL = "UPDATE " + tableName + " SET inserted=NULL, updated=NULL WHERE (saved IS NULL)";
            using (SqlCeCommand cmdClearInsert = new SqlCeCommand(strSQL, conn))
            {
                cmdClearInsert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Delete all saved flags in a table (code 1).
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        protected void RemoveFlagsFromProblemRecords(string tableName)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            // This runs after every download has finished, so a problem row is held back only for
            // one sync.
            string strSQL = "UPDATE " + tableName + " SET saved=NULL";
            using (SqlCeCommand cmdClearInsert = new SqlCeCommand(strSQL, conn))
            {
                cmdClearInsert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Get rid of all coordinates for geoconnected linear records that are in the oids list.
        /// These records have been deleted on the server and the associated points/lines on the
        /// client must also be deleted.
        /// </summary>
        /// <param name="recordset">The recordset of the geoconnected linear feature class.</param>
        /// <param name="oids">The list of oids for features to delete.</param>
        protected void DeleteGeoConnectedCoordinates(Recordset recordset, List<int> oids)
        {
            string tableName = recordset.GetRsetName();
            string oidFieldName = recordset.GetFields()[1].CGFieldUID;
            // Oids are deleted 100 at a time to keep the IN list bounded. The list is consumed, so
            // the caller's list is empty afterwards.
            while (oids.Count > 0)
            {
                StringBuilder delStr = new StringBuilder();
                string separator = "";
                int numOids = oids.Count;
                if (numOids > 100)
                {
                    numOids = 100;
                }

                for (int i = 0; i < numOids; i++)
                {
                    delStr.Append(separator);
                    delStr.Append(oids[i].ToString());
                    separator = ",";
                }
                oids.RemoveRange(0, numOids);

                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string strSQL = string.Format("DELETE {0} WHERE {1} IN ({2})", tableName, oidFieldName, delStr);
                using (SqlCeCommand cmdDelete = new SqlCeCommand(strSQL, conn))
                {
                    cmdDelete.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Delete all records in a recordset that are in the oids list.  All attachment
        /// files will also be deleted for attachment tables.
        /// </summary>
        /// <param name="recordset">The recordset.</param>
        /// <param name="oids">The list of oids for features to delete.</param>
        protected void DeleteRecordsByOIDs(Recordset recordset, List<int> oids)
        {
            string tableName = recordset.GetRsetName();
            string oidFieldName = recordset.GetFields()[0].CGFieldUID;
            while (oids.Count > 0)
            {
                StringBuilder delStr = new StringBuilder();
                string separator = "";
                int numOids = oids.Count;
                if (numOids > 100)
                {
                    numOids = 100;
                }

                for (int i = 0; i < numOids; i++)
                {
                    delStr.Append(separator);
                    delStr.Append(oids[i].ToString());
                    separator = ",";

                    // For attachment tables, the file on disk is removed before its row.
                    if (tableName.EndsWith("_cgAttachments"))
                    {
                        DeletePicture(recordset, oids[i]);
                    }
                }
                oids.RemoveRange(0, numOids);

                SqlCeConnection conn = DbaseConnManager.GetConnection();
                // Rows flagged saved=1 failed to upload and keep their local edits, so they are
                // not deleted.
                string strSQL = string.Format(
                "DELETE {0} WHERE {1} IN ({2}) AND saved is null", tableName, oidFieldName, delStr);
                using (SqlCeCommand cmdDelete = new SqlCeCommand(strSQL, conn))
                {
                    cmdDelete.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Delete the picture from the picture directory.
        /// </summary>
        /// <param name="recordset">The recordset being edited.</param>
        /// <param name="oid">The OID of the feature to delete.</param>
        protected void DeletePicture(Recordset recordset, int oid)
        {
            string pageName = StringUtils.GetRSetConceptualNameFromNamespace(recordset.GetType().Namespace);
            string attachPath = GetAttachPath(pageName);

            string OIDField = recordset.GetFields()[0].CGFieldUID;
            string rSetTableName = recordset.GetRsetName();
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format("Select _Attachment From {0} WHERE {1}={2}", rSetTableName, OIDField, oid);

            using (SqlCeCommand cmdrSetRecords = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrSetRecords = new SafeDataReader(cmdrSetRecords.ExecuteReader()))
                {
                    if (srdrSetRecords.Read())
                    {
                        File.Delete(attachPath + StringUtils.GetFileNameFromPath(srdrSetRecords.GetString(0)));
                    }
                }
            }
        }

        /// <summary>
        /// Move Rows from the source (src) dataset into the dest dataset.
        /// </summary>
        /// <param name="dest">The destination dataset.</param>
        /// <param name="src">The source dataset.</param>
        /// <returns>True if there are more records in the source dataset.</returns>
        private bool BreakupRecords(DataSet dest, DataSet src)
        {
            // Moves at most five rows per call from src to dest, removing them from src. It
            // returns true while src still has rows. For example, 12 rows go out as 5, 5 and then
            // 2, with the third call returning false.
            const int BREAKUP_NUMBER = 5;
            int count = 0;

            DataTable srcTable = src.Tables[0];
            DataTable destTable = dest.Tables[0];
            // dest is cleared each time, so every web call carries only the current batch.
            destTable.Clear();

            while (srcTable.Rows.Count > 0)
            {
                DataRow newRow = destTable.NewRow();
                newRow.ItemArray = srcTable.Rows[0].ItemArray;
                srcTable.Rows.RemoveAt(0);
                destTable.Rows.Add(newRow);
                count++;

                if (count >= BREAKUP_NUMBER)
                {
                    if (srcTable.Rows.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rename the dataset columns back to their NavUID so that the variables in the server 
        /// SaveData, will work correctly.
        /// </summary>
        /// <param name="table">The dataset table containing the rows.</param>
        /// <param name="recordset">The recordset of the feature class/table being updated.</param>
        protected void RenameColumns(DataTable table, Recordset recordset)
        {
            List<FieldDefinition> fields = recordset.GetFields();

            for (int i = 0; i < fields.Count; i++)
            {
                FieldDefinition field = fields[i];
                table.Columns[field.CGFieldUID].ColumnName = field.NavUID;
            }
        }

        /// <summary>
        /// Uploads new records to the server.
        /// </summary>
        /// <param name="recordset">The tableName, conceptualName, and field names on the mobile device of what should be retrieved and sent.</param>
        protected void UploadNewRecords(Recordset recordset)
        {
            if (recordset.GetRecordsetType() == RecordsetType.EditableGroup)
            {
                return;
            }

            if (recordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
            {
                return;
            }

            CheckIfSyncCancelled();
            DataSet rowsToUpload = new DataSet();

            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string strSQL;
                if (recordset.GetRsetName() == "_cgMaterials_cgLog")
                {
                    // Material log rows are joined to their transactions and ordered by
                    // _DebitCredit descending before they are sent.
                    strSQL = SortRecordsBeforeUpload(recordset, " where (_cgMaterials_cgLog.inserted = 1)");
                }
                else
                {
                    strSQL = "Select " + recordset.GetSqlFieldList() + " From " + recordset.GetRsetName() + " where (inserted = 1)";
                }

                string rsetName = recordset.GetRsetName();

                if (rsetName.EndsWith("_cgCoordinates"))
                {
                    // 14 is the length of "_cgCoordinates". Coordinates are ordered by their
                    // parent's oid and then _OrderedId, so each feature's vertices go up in
                    // sequence.
                    string baseName = rsetName.Substring(0, rsetName.Length - 14);    // Remove the _cgCoordinates
                    strSQL += string.Format(@" ORDER BY {0}Oid, _OrderedId", baseName);
                }

                using (SqlCeDataAdapter cmdInsert = new SqlCeDataAdapter(strSQL, conn))
                {
                    cmdInsert.Fill(rowsToUpload, recordset.GetRsetName());
                }

                if (rowsToUpload.Tables[recordset.GetRsetName()].Rows.Count < 1)
                {
                    return;
                }

                // If we are uploading EditableRsetLooupTables, naming the table with the namespace name will cause
                // us to go to the server and get the setup every time.  Naming it the sharename will allow us to 
                // save off the setup and use it again.
                if (recordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
                {
                    rowsToUpload.Tables[0].TableName = recordset.GetShareName();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            try
            {
                remoteService.Timeout = CalcInsertUpdateTimeout(rowsToUpload.Tables[0].Rows.Count);
                string nowServing = "Inserting " + rowsToUpload.Tables[0].Rows.Count + " " + recordset.GetConceptualName();
                ChangeAction(nowServing);

                int readErrorCount = 0;
                DataSet ds = rowsToUpload.Copy();
                bool hasMoreRows = false;

                do
                {
                    CheckIfSyncCancelled();
                    hasMoreRows = BreakupRecords(ds, rowsToUpload);
                    // The rename runs on every batch because BreakupRecords refills the table
                    // through ItemArray, which leaves the columns as renamed on the first pass.
                    RenameColumns(ds.Tables[0], recordset);
                    DataSet results = remoteService.InsertData(ds, DeviceID.GetDeviceID(), nowServing);
                    if (results.Tables["ChangedRecords"].Rows.Count > 0)
                    {
                        // Server-assigned ids are applied before the next batch is sent, so child
                        // rows in later batches already reference the new keys.
                        UpdateChangedRecords(results.Tables["ChangedRecords"]);
                    }
                    readErrorCount += results.Tables["Errors"].Rows.Count;
                    AddErrors(results.Tables["Errors"], recordset, "Uploading a new " + recordset.GetConceptualName());
                } while (hasMoreRows);


                if (readErrorCount > 0)
                {
                    nowServing = "    " + readErrorCount + " error(s) occurred.";
                    ChangeAction(nowServing);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sort records to match the order of the lepton log so that we only have to upload one lepton log instead
        /// of two.
        /// </summary>
        /// <param name="recordset">The recordset the records are in.</param>
        /// <param name="whereClause">The SQL where clause for retrieving the records we need.</param>
        /// <returns>The new query.</returns>
        private string SortRecordsBeforeUpload(Recordset recordset, string whereClause)
        {
            string strSQL = "Select " + recordset.GetSqlRsetFieldList() + " From " +
                recordset.GetRsetName() + " INNER JOIN _cgMaterialTransactions ON " +
                "_cgMaterialTransactions._Transaction = _cgMaterials_cgLog._Transaction " +
                whereClause + " ORDER BY _cgMaterialTransactions._DebitCredit DESC";
            return strSQL;
        }

        /// <summary>
        /// Upload records to the server and update the local records with information from the server.
        /// </summary>
        /// <param name="recordset">The tableName, conceptualName, and field names on the mobile device of what should be retrieved and sent.</param>
        protected void UploadModifiedRecords(Recordset recordset)
        {
            if (recordset.GetRecordsetType() == RecordsetType.EditableGroup)
            {
                return;
            }

            CheckIfSyncCancelled();
            string strSQL;
            if (recordset.GetRsetName() == "_cgMaterials_cgLog")
            {
                // Rows that are still flagged as inserted are left out here, because
                // UploadNewRecords sends them.
                strSQL = SortRecordsBeforeUpload(recordset, " where (_cgMaterials_cgLog.inserted is null) AND (_cgMaterials_cgLog.updated = 1)");
            }
            else if (recordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
            {
                // Rset lookup tables are skipped by UploadNewRecords, so both their new and edited
                // rows are sent here.
                strSQL = "Select " + recordset.GetSqlFieldList() + " From " +
                    recordset.GetRsetName() + " where (inserted = 1) OR (updated = 1)";
            }
            else
            {
                strSQL = "Select " + recordset.GetSqlFieldList() + " From " +
                                recordset.GetRsetName() + " where (inserted is null) AND (updated = 1)";
            }

            string rsetName = recordset.GetRsetName();

            if (rsetName.EndsWith("_cgCoordinates"))
            {
                // Same ordering rule as for new coordinates: 14 characters strip "_cgCoordinates",
                // and vertices are sent per parent in order.
                string baseName = rsetName.Substring(0, rsetName.Length - 14);    // Remove the _cgCoordinates
                strSQL += string.Format(@" ORDER BY {0}Oid, _OrderedId", baseName);
            }

            DataSet rowsToUpload = new DataSet();

            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                using (SqlCeDataAdapter cmdUpdate = new SqlCeDataAdapter(strSQL, conn))
                {
                    cmdUpdate.Fill(rowsToUpload, recordset.GetRsetName());
                }

                if (rowsToUpload.Tables[recordset.GetRsetName()].Rows.Count < 1)
                {
                    return;
                }

                // If we are uploading EditableRsetLooupTables, naming the table with the namespace name will cause
                // us to go to the server and get the setup every time.  Naming it the sharename will allow us to 
                // save off the setup and use it again.
                if (recordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
                {
                    rowsToUpload.Tables[0].TableName = recordset.GetShareName();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            try
            {
                remoteService.Timeout = CalcInsertUpdateTimeout(rowsToUpload.Tables[0].Rows.Count);
                string nowServing = "Updating " + rowsToUpload.Tables[0].Rows.Count + " " + recordset.GetConceptualName();
                ChangeAction(nowServing);

                int readErrorCount = 0;
                DataSet ds = rowsToUpload.Copy();
                bool hasMoreRows = false;

                do
                {
                    CheckIfSyncCancelled();
                    hasMoreRows = BreakupRecords(ds, rowsToUpload);

                    RenameColumns(ds.Tables[0], recordset);
                    DataSet results = remoteService.UpdateData(ds, DeviceID.GetDeviceID(), nowServing);
                    readErrorCount += results.Tables["Errors"].Rows.Count;
                    AddErrors(results.Tables["Errors"], recordset, "Uploading an edited " + recordset.GetConceptualName());
                } while (hasMoreRows);

                if (readErrorCount > 0)
                {
                    nowServing = "    " + readErrorCount + " error(s) occurred.";
                    ChangeAction(nowServing);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Upload modified records to the server that are using the new "editable group" recordset type.
        /// </summary>
        /// <param name="recordset">The modified records.</param>
        protected void UploadGroupedRecords(Recordset recordset)
        {
            if (recordset.GetRecordsetType() != RecordsetType.EditableGroup)
            {
                return;
            }

            CheckIfSyncCancelled();

            // Grouped recordsets are sent in one UpdateData call with both new and edited rows,
            // not in batches of five.
            string strSQL = "Select " + recordset.GetSqlFieldList() + " From " +
                                recordset.GetRsetName() + " where (inserted = 1) OR (updated = 1)";

            string rsetName = recordset.GetRsetName();

            if (rsetName.EndsWith("_cgCoordinates"))
            {
                // Same ordering rule: 14 characters strip "_cgCoordinates", and vertices are sent
                // per parent in order.
                string baseName = rsetName.Substring(0, rsetName.Length - 14);    // Remove the _cgCoordinates
                strSQL += string.Format(@" ORDER BY {0}Oid, _OrderedId", baseName);
            }

            DataSet rowsToUpload = new DataSet();

            try
            {
                SqlCeConnection conn = DbaseConnManager.GetConnection();
                using (SqlCeDataAdapter cmdUpdate = new SqlCeDataAdapter(strSQL, conn))
                {
                    cmdUpdate.Fill(rowsToUpload, recordset.GetRsetName());
                }

                if (rowsToUpload.Tables[recordset.GetRsetName()].Rows.Count < 1)
                {
                    return;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            try
            {
                remoteService.Timeout = CalcInsertUpdateTimeout(rowsToUpload.Tables[recordset.GetRsetName()].Rows.Count);
                string nowServing = "Updating " + rowsToUpload.Tables[recordset.GetRsetName()].Rows.Count + " " + recordset.GetConceptualName();
                ChangeAction(nowServing);

                RenameColumns(rowsToUpload.Tables[0], recordset);
                DataSet results = remoteService.UpdateData(rowsToUpload, DeviceID.GetDeviceID(), nowServing);

                if (results.Tables["Errors"].Rows.Count > 0)
                {
                    nowServing = "    " + results.Tables["Errors"].Rows.Count + " error(s) occurred.";
                    ChangeAction(nowServing);
                }
                AddErrors(results.Tables["Errors"], recordset, "Uploading an edited " + recordset.GetConceptualName());
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Creates the CompositeRecordsets in two sync packets that have recordsets that might have descendants that intersect.
        /// </summary>
        /// <param name="packet1">The first packet to compare.</param>
        /// <param name="packet2">The second packet to compare.</param>
        protected void CreateCompositeSyncPackets(SyncPacket packet1, SyncPacket packet2)
        {
            for (int i = 0; i < packet1.Recordsets.Count; i++)
            {
                Recordset r1 = packet1.Recordsets[i];
                for (int j = 0; j < packet2.Recordsets.Count; j++)
                {
                    Recordset r2 = packet2.Recordsets[j];

                    // When both rsets share a name, each side is replaced with a recordset holding
                    // its own fields followed by the other's fields.
                    if (r1.GetRsetName().CompareTo(r2.GetRsetName()) == 0)
                    {
                        DynamicRecordset result = new DynamicRecordset(r1.GetRsetName(), r1.GetConceptualName(), r1.GetShareName(), r1.GetRecordsetType());
                        result.AddFields(r1.GetFields());
                        result.AddFields(r2.GetFields());
                        packet1.Recordsets[i] = result;

                        DynamicRecordset newRecordset2 = new DynamicRecordset(r2.GetRsetName(), r2.GetConceptualName(), r2.GetShareName(), r2.GetRecordsetType());
                        newRecordset2.AddFields(r2.GetFields());
                        newRecordset2.AddFields(r1.GetFields());
                        packet2.Recordsets[j] = newRecordset2;

                    }
                    else if (r1.GetRsetName().CompareTo(r2.GetShareName()) == 0)
                    {
                        DynamicRecordset result = new DynamicRecordset(r1.GetRsetName(), r1.GetConceptualName(), r1.GetShareName(), r1.GetRecordsetType());
                        result.AddFields(r1.GetFields());
                        result.AddFields(r2.GetFields());
                        packet1.Recordsets[i] = result;
                    }
                    else if (r2.GetRsetName().CompareTo(r1.GetShareName()) == 0)
                    {
                        DynamicRecordset newRecordset2 = new DynamicRecordset(r2.GetRsetName(), r2.GetConceptualName(), r2.GetShareName(), r2.GetRecordsetType());
                        newRecordset2.AddFields(r2.GetFields());
                        newRecordset2.AddFields(r1.GetFields());
                        packet2.Recordsets[j] = newRecordset2;
                    }
                }
            }
        }

        protected void GetSyncPackets()
        {
            productsService.GetSyncPackets(syncPackets);

            // Every pair of packets is compared once, with i < j, so recordsets shared between
            // packets carry each other's fields.
            for (int i = 0; i < syncPackets.Count - 1; i++)
            {
                for (int j = i + 1; j < syncPackets.Count; j++)
                {
                    CreateCompositeSyncPackets(syncPackets[i], syncPackets[j]);
                }
            }
        }

        protected void GetSpecialTables()
        {
            CheckIfSyncCancelled();

            List<Recordset> customLookupsReceived = new List<Recordset>();
            List<Recordset> rsetLookupsReceived = new List<Recordset>();
            List<Recordset> ratesRsetsReceived = new List<Recordset>();

            productsService.GetSpecialTablesInBusinessAssembly(customLookupsReceived, rsetLookupsReceived, ratesRsetsReceived);

            customLookups = CompositeRecordsetBuilder.CreateCompositeList(customLookupsReceived);
            rsetLookups = CompositeRecordsetBuilder.CreateCompositeList(rsetLookupsReceived);
            ratesRsets = CompositeRecordsetBuilder.CreateCompositeList(ratesRsetsReceived);
        }
        
        private void InsertNewRecordset(List<Recordset> recordsets, Recordset newRecordset)
        {
            for (int i = 0; i < recordsets.Count; i++)
            {
                // Inserts before the first element the new recordset must precede, otherwise at
                // the end. This is a single pass, so it is not a full ordering of every pair.
                if (CompareTwoRsets(newRecordset, recordsets[i]) == -1)
                {
                    recordsets.Insert(i, newRecordset);
                    return;
                }
            }
            recordsets.Add(newRecordset);
        }

        /// <summary>
        /// Sets up the master list used in the sort
        /// </summary>
        /// <param name="recordsets">The list of Downloadable Recordsets</param>
        /// <returns>A dictionary mapping the ShareName to the sortable Recordset list for that ShareName</returns>
        private Dictionary<string, SortableRecordset> SetupMasterList(List<Recordset> recordsets)
        {
            // Groups recordsets by share name. The first recordset seen for a name becomes the
            // SortableRecordset and later ones are appended to it.
            Dictionary<string, SortableRecordset> masterList = new Dictionary<string, SortableRecordset>();
            foreach (Recordset recordset in recordsets)
            {
                string shareName = recordset.GetShareName();
                if (masterList.ContainsKey(shareName))
                {
                    masterList[shareName].Recordsets.Add(recordset);
                }
                else
                {
                    masterList.Add(shareName, new SortableRecordset(recordset));
                }
            }

            return masterList;
        }

        /// <summary>
        /// The function that performs the actual sort
        /// </summary>
        /// <param name="currentDepth">How Deep are we in our search</param>
        /// <param name="maxDepth">The maximum recursion</param>
        /// <param name="key">The key we are trying to add to the sorted list</param>
        /// <param name="masterList">The master list that holds all of our downloadable recordsets</param>
        /// <param name="masterListKeys">The key list of the master list</param>
        /// <param name="finalList">The list to put everything into the sorted order</param>
        private void ProcessSort(int currentDepth, int maxDepth, string key, Dictionary<string, SortableRecordset> masterList, List<string> masterListKeys, List<Recordset> finalList)
        {
            //if we don't have the key in our master list, it has been added to the final list already
            if (!masterList.ContainsKey(key))
            {
                return;
            }

            // maxDepth is the number of keys left, which bounds the recursion when references form
            // a cycle.
            if (currentDepth > maxDepth)
            {
                return;
            }

            SortableRecordset currentList = masterList[key];
            string currentListShareName = currentList.Recordsets[0].GetShareName();

            // The parent's share name is taken as the prefix before the last underscore, and it is
            // sorted first so that it lands earlier in finalList. A share name with no underscore,
            // or one starting with it, has no parent.
            int lastIndex = currentListShareName.LastIndexOf("_");
            if (lastIndex > 0)
            {
                currentListShareName = currentListShareName.Substring(0, lastIndex);
                ProcessSort(currentDepth + 1, maxDepth, currentListShareName, masterList, masterListKeys, finalList);
            }

            foreach (Recordset recordset in currentList.Recordsets)
            {
                foreach (FieldDefinition field in recordset.GetFields())
                {
                    // Every table that the fields reference is placed before this one, except
                    // references to itself.
                    if (!string.IsNullOrEmpty(field.ReferencedField) && field.ReferencedTable != key)
                    {
                        ProcessSort(currentDepth + 1, maxDepth, field.ReferencedTable, masterList, masterListKeys, finalList);
                    }
                }
            }

            // This check is repeated because a recursive call can already have added and removed
            // this key through a cycle.
            if (!masterList.ContainsKey(key))
            {
                return;
            }

            foreach (Recordset recordset in currentList.Recordsets)
            {
                finalList.Add(recordset);
            }

            masterList.Remove(key);
            masterListKeys.Remove(key);
        }

        /// <summary>
        /// Sort the downloadable Recordsets in a way that parents/lookup tables will always come before the children.  So
        /// when we download we can get the appropriate oid list so that our children will have a valid parent/foriegn key.
        /// </summary>
        /// <param name="recordsets">The list of Downloadable Recordsets</param>
        /// <returns>A sorted list of Downloadable Recordsets</returns>
        private List<Recordset> SortRecordsets2(List<Recordset> recordsets)
        {
            Dictionary<string, SortableRecordset> masterList = SetupMasterList(recordsets);
            List<string> masterListKeys = new List<string>();
            List<Recordset> finalList = new List<Recordset>();

            foreach (string key in masterList.Keys)
            {
                masterListKeys.Add(key);
            }

            while (true)
            {
                if (masterListKeys.Count == 0)
                {
                    //all done
                    break;
                }

                // The first call runs at depth 0, so the key at index 0 is always removed and the
                // loop always advances.
                ProcessSort(0, masterListKeys.Count, masterListKeys[0], masterList, masterListKeys, finalList);
            }

            return finalList;
        }

        /// <summary>
        /// Sorts the downloadable Recordsets in a way that parents/lookup tables will always come before the children.  So
        /// when we download we can get the appropriate oid list so that our children will have a valid parent/foriegn key.
        /// </summary>
        /// <param name="recordsets">The list of Downloadable Recordsets</param>
        /// <returns>A sorted list of Downloadable Recordsets</returns>
        private List<Recordset> SortRecordsets(List<Recordset> recordsets)
        {
            List<Recordset> results = new List<Recordset>();
            foreach (Recordset r1 in recordsets)
            {
                InsertNewRecordset(results, r1);
            }
            return results;
        }

        /// <summary>
        /// Determines Uploadable Recordsets and then asks Original Uploads to upload them
        /// </summary>
        public virtual void Upload()
        {
            CheckIfSyncCancelled();
            // Builds syncPackets, which Download later relies on as well.
            GetSyncPackets();

            List<Recordset> allEditableRsets = productsService.GetAllEditableRecordsets();

            Dictionary<string, string> attachmentsRsetList = new Dictionary<string, string>();
            for (int i = 0; i < allEditableRsets.Count; i++)
            {
                if (allEditableRsets[i].GetRecordsetType() == RecordsetType.AttachmentsTable)
                {
                    attachmentsRsetList.Add(allEditableRsets[i].GetRsetName(), StringUtils.GetRSetConceptualNameFromNamespace(allEditableRsets[i].GetType().Namespace));
                }
            }

            CheckIfSyncCancelled();
            //sort the recordsets so that we upload in a way that parent tables always upload first
            allEditableRsets = SortRecordsets2(allEditableRsets);
            //create the composite recordsets if we need too
            allEditableRsets = CompositeRecordsetBuilder.CreateCompositeList(allEditableRsets);

            CheckIfSyncCancelled();
            for (int i = 0; i < allEditableRsets.Count; i++)
            {
                UploadNewRecords(allEditableRsets[i]);
                UploadModifiedRecords(allEditableRsets[i]);
                UploadGroupedRecords(allEditableRsets[i]);
                // This runs after every upload pass for the table. Rows marked saved=1 by
                // AddErrors keep their inserted/updated flags, so they are sent again on the next
                // sync.
                RemoveInsertUpdateFlagsFromSyncedRecords(allEditableRsets[i].GetRsetName());

                // Attachment files go up after their table rows, only for tables found in
                // attachmentsRsetList, which is keyed by rset name.
                if (allEditableRsets[i].GetRecordsetType() == RecordsetType.AttachmentsTable && attachmentsRsetList.ContainsKey(allEditableRsets[i].GetRsetName()))
                {
                    UploadAttachmentFiles(allEditableRsets[i], attachmentsRsetList[allEditableRsets[i].GetRsetName()]);
                }
            }

            DbaseConnManager.CloseConnection();
            System.GC.Collect();
        }

        /// <summary>
        /// Reads basemap.info into the object baseMapInfo.
        /// </summary>
        public static BaseMapInfo ReadBasemapInfo()
        {
            String xmlFile = DirectoryService.BaseMapDir + "basemap.info";
            var baseMapInfo = new BaseMapInfo();

            baseMapInfo.baseMapFilename = "";
            baseMapInfo.baseMapFilesize = 0;
            baseMapInfo.baseMapFileDateTime = "";

            if (!File.Exists(xmlFile))
            {
                return baseMapInfo;
            }

            using (XmlTextReader reader = new XmlTextReader(xmlFile))
            {
                // No external entities or DTDs are resolved while the file is read.
                reader.XmlResolver = null;

                // Parse the XML and display each node, only "Basemap" contents are read.
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Basemap"))
                    {
                        baseMapInfo.baseMapFilename = reader.GetAttribute("baseMapFilename");
                        baseMapInfo.baseMapFileDateTime = reader.GetAttribute("baseMapFileDateTime");
                        // Convert.ToInt32 turns a missing attribute, which is null, into 0.
                        baseMapInfo.baseMapFilesize = Convert.ToInt32(reader.GetAttribute("baseMapFilesize"));
                    }
                }
                reader.Close();
            }
            return baseMapInfo;
        }

        /// <summary>
        /// Writes basemap.info with the contents of baseMapInfo.
        /// </summary>
        /// <param name="baseMapInfo">The object containing the basemap information.</param>
        protected static void WriteBasemapInfo(BaseMapInfo baseMapInfo)
        {
            String xmlFile = DirectoryService.BaseMapDir + "basemap.info";

            if (!Directory.Exists(DirectoryService.BaseMapDir))
            {
                Directory.CreateDirectory(DirectoryService.BaseMapDir);
            }

            using (XmlTextWriter writer = new XmlTextWriter(xmlFile, System.Text.Encoding.ASCII))
            {
                // Start check file
                writer.WriteStartElement("BasemapInfo");

                // Write each field
                writer.WriteStartElement("Basemap");
                writer.WriteAttributeString("baseMapFilename", baseMapInfo.baseMapFilename);
                writer.WriteAttributeString("baseMapFileDateTime", baseMapInfo.baseMapFileDateTime);
                writer.WriteAttributeString("baseMapFilesize", baseMapInfo.baseMapFilesize.ToString());
                writer.WriteEndElement();

                // Close our XML Structure
                writer.WriteEndElement();
                writer.Close();
            }
        }

        /// <summary>
        /// Creates default basemap.info file.
        /// </summary>
        /// <param name="filePath">The path to the basemap.info file.</param>
        protected static void CreateDefaultBasemapInfo(string filePath)
        {
            using (XmlTextWriter writer = new XmlTextWriter(filePath + "basemap.info", System.Text.Encoding.ASCII))
            {
                // Start check file
                writer.WriteStartElement("BasemapInfo");

                // Write each field
                writer.WriteStartElement("Basemap");
                writer.WriteAttributeString("baseMapFilename", "");
                writer.WriteAttributeString("baseMapFileDateTime", "");
                writer.WriteAttributeString("baseMapFilesize", "0");
                writer.WriteEndElement();

                // Close our XML Structure
                writer.WriteEndElement();
                writer.Close();
            }
        }

        /// <summary>
        /// Checks the server for a newer basemap.
        /// </summary>
        protected void GetBasemap()
        {
            CheckIfSyncCancelled();
            BaseMapInfo localBaseMapInfo = ReadBasemapInfo();
            ChangeAction("Checking Mobile Basemap");

            remoteService.Timeout = 30000;
            BaseMapInfo serverBaseMapInfo = remoteService.GetBasemapInfo(
                DeviceID.GetDeviceID(),
                localBaseMapInfo.baseMapFilename,
                localBaseMapInfo.baseMapFilesize,
                localBaseMapInfo.baseMapFileDateTime);

            // 0 means current. 1 means the local basemap is cleared and the info is rewritten. 2
            // means download. 3 means the server has no basemap, so the local one is cleared and
            // the sync fails.
            switch (serverBaseMapInfo.status)
            {
                case 1:
                    CleanUpDir(DirectoryService.BaseMapDir);
                    WriteBasemapInfo(serverBaseMapInfo);
                    break;
                case 2:
                    // The current basemap is copied to the temp directory before it is cleared, so
                    // a cancel can restore it.
                    CreateTempBaseMapDir();
                    CleanUpDir(DirectoryService.BaseMapDir);
                    CheckIfSyncCancelled(); GetBasemapFile(serverBaseMapInfo.baseMapFilename);
                    foreach (string filename in serverBaseMapInfo.filenames)
                    {
                        CheckIfSyncCancelled(); GetBasemapFile(filename);
                    }
                    WriteBasemapInfo(serverBaseMapInfo);
                    // The temp copy is dropped only after every file and the info have been
                    // written.
                    CleanUpDir(DirectoryService.TempBaseMapDir);
                    Directory.Delete(DirectoryService.TempBaseMapDir);
                    break;
                case 3:
                    CleanUpDir(DirectoryService.BaseMapDir);
                    WriteBasemapInfo(serverBaseMapInfo);
                    throw new MobileException("Unable to locate basemap.  The basemap needs to be setup in Navigator.");
                case 0:
                    // Do nothing, we're current
                    break;
            }
        }

        /// <summary>
        /// Downloads a basemap file.
        /// </summary>
        protected void GetBasemapFile(string remoteFilename)
        {
            string filename = Path.GetFileName(remoteFilename);
            ChangeAction("    Getting " + filename);

            remoteService.Timeout = 120000;
            byte[] baseMapFile = remoteService.DownloadFile(DeviceID.GetDeviceID(), remoteFilename);

            // A null download is skipped silently, and the info is still written afterwards.
            if (baseMapFile == null)
            {
                return;
            }

            string basemapFilename = DirectoryService.BaseMapDir + filename;
            if (!Directory.Exists(DirectoryService.BaseMapDir))
            {
                Directory.CreateDirectory(DirectoryService.BaseMapDir);
            }

            // This will throw an IOException if the file already exists (which in our case
            // should always return false as we've already deleted the old one).
            using (BinaryWriter writer = new BinaryWriter(File.Open(basemapFilename, FileMode.CreateNew)))
            {
                writer.Write(baseMapFile);
            }
        }

        /// <summary>
        /// Creates a temporary basemap directory.
        /// </summary>
        public static void CreateTempBaseMapDir()
        {
            // An existing temp directory is kept as it is, which preserves a backup left by an
            // earlier interrupted run.
            if (Directory.Exists(DirectoryService.TempBaseMapDir))
            {
                return;
            }

            Directory.CreateDirectory(DirectoryService.TempBaseMapDir);
            CopyToTempBaseMapDir();
        }

        /// <summary>
        /// Copies contents of BaseMapDir to the temporary file directory.
        /// </summary>
        public static void CopyToTempBaseMapDir()
        {
            MoveBaseMapDir(DirectoryService.BaseMapDir, DirectoryService.TempBaseMapDir);
        }

        /// <summary>
        /// Copies the contents of the temporary directory to the basemap directory.
        /// </summary>
        public static void CopyFromTempToBaseMapDir()
        {
            MoveBaseMapDir(DirectoryService.TempBaseMapDir, DirectoryService.BaseMapDir);
        }

        /// <summary>
        /// Deletes files in destination directory.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        public static void CleanUpDir(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            // Only basemap file types are removed, and other files in the directory stay.
            File.Delete(path + "basemap.info");
            DeleteAllFilesInDirectory(path, "*.navmap");
            DeleteAllFilesInDirectory(path, "*.sdc");
            DeleteAllFilesInDirectory(path, "*.prj");
            DeleteAllFilesInDirectory(path, "*.sdi");
            DeleteAllFilesInDirectory(path, "*.bin");
        }

        /// <summary>
        /// Moves the basemap directory from the source file to the destination file.
        /// </summary>
        /// <param name="srcDir">The source directory.</param>
        /// <param name="destBaseMapDir">The destination directory.</param>
        public static void MoveBaseMapDir(string srcDir, string destBaseMapDir)
        {
            if (!Directory.Exists(srcDir))
            {
                return;
            }

            // Only copy if the destination directory is empty.
            string[] allFiles = Directory.GetFiles(destBaseMapDir);

            if (allFiles.Length == 0)
            {
                // Even if we can't get the basemap, allow
                // the process to continue.		
                CopyToNewDirectory(srcDir, "*.info", destBaseMapDir);
                CopyToNewDirectory(srcDir, "*.navmap", destBaseMapDir);
                CopyToNewDirectory(srcDir, "*.sdc", destBaseMapDir);
                CopyToNewDirectory(srcDir, "*.prj", destBaseMapDir);
                CopyToNewDirectory(srcDir, "*.sdi", destBaseMapDir);
                CopyToNewDirectory(srcDir, "*.bin", destBaseMapDir);
            }
            else
            {
                // Create an empty basemap info file in the destination directory to cause us to
                // reset the next time we sync.
                CreateDefaultBasemapInfo(destBaseMapDir);
            }

            // Always remove any files in our source directory.
            CleanUpDir(srcDir);
        }

        /// <summary>
        /// Gets the value of a field to be used in a SQL Query.  Does special things for strings - like adding quotes and changing double quotes to two sets of single quotes.
        /// </summary>
        /// <param name="dataRow">The data row to processed.</param>
        /// <param name="field">The FieldDefinition of the field</param>
        /// <returns>The field value with quotes for string types</returns>
        protected string GetRecordValue(DataRow dataRow, FieldDefinition field)
        {
            switch (field.MobileType)
            {
                case "String":
                case "Memo":
                    return AddString(field.CGFieldUID, dataRow);
                case "Integer":
                    return AddInteger(field.CGFieldUID, dataRow);
                case "Double":
                    return AddDouble(field.CGFieldUID, dataRow);
            }
            // Any other type yields an empty value in the SQL.
            return "";
        }
        
        /// <summary>
        /// Inserts a record into the mobile database.
        /// </summary>
        /// <param name="recordset">Tells the method where to insert the record in the database and what fields should have values.</param>
        /// <param name="dataRow">A ADO.NET data record containing the fields and the values.</param>
        protected void InsertDBRecord(Recordset recordset, DataRow dataRow)
        {
            string strSQL = "INSERT INTO " + recordset.GetRsetName() + " (";

            List<FieldDefinition> fields = recordset.GetFields();
            for (int i = 0; i < fields.Count; i++)
            {
                if (i != 0)
                {
                    strSQL += ", ";
                }

                strSQL = strSQL + fields[i].CGFieldUID;
            }

            strSQL += ") VALUES (";

            for (int i = 0; i < fields.Count; i++)
            {
                if (i != 0)
                {
                    strSQL += ", ";
                }

                strSQL += GetRecordValue(dataRow, fields[i]);
            }

            strSQL += ")";

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmdInsert = new SqlCeCommand(strSQL, conn))
            {
                cmdInsert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Update a record in an existing database.
        /// </summary>
        /// <param name="recordset">Tells the method where to insert the record in the database and what fields should have values.</param>
        /// <param name="dataRow">A ADO.NET data record containing the fields and the values.</param>
        protected void UpdateDBRecord(Recordset recordset, DataRow dataRow)
        {
            string strSQL = "UPDATE " + recordset.GetRsetName() + " SET ";

            List<FieldDefinition> fields = recordset.GetFields();
            for (int i = 0; i < fields.Count; i++)
            {
                if (i != 0)
                {
                    strSQL += ", ";
                }

                strSQL = strSQL + fields[i].CGFieldUID + "=" + GetRecordValue(dataRow, fields[i]);
            }

            // The first field is the key in the WHERE clause, and its value is written as the raw
            // row value.
            strSQL += " WHERE " + fields[0].CGFieldUID + "=" + dataRow[fields[0].CGFieldUID];

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmdUpdate = new SqlCeCommand(strSQL, conn))
            {
                cmdUpdate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Given an AS_Type from a field definition, get the .NET System.Type.
        /// </summary>
        /// <param name="type">The AS_Type of the field.</param>
        /// <returns>The 'System.Type'.</returns>
        protected System.Type GetFieldType(string type)
        {
            switch (type)
            {
                case "Memo":
                    return System.Type.GetType("System.String");
                case "String":
                    return System.Type.GetType("System.String");
                case "Integer":
                    return System.Type.GetType("System.Int32");
                case "Double":
                    return System.Type.GetType("System.Double");
            }
            return null;
        }

        /// <summary>
        /// Get the field settings from the server.
        /// </summary>
        protected void GetFieldSettings()
        {
            foreach (SyncPacket syncPacket in syncPackets)
            {
                CheckIfSyncCancelled();
                Recordset recordset = syncPacket.TopLevelRset;
                remoteService.Timeout = 10000;
                string nowServing = "Getting " + recordset.GetConceptualName() + " Settings";
                ChangeAction(nowServing);

                string deviceID = DeviceID.GetDeviceID();
                string prefix = "";
                string suffix = "";
                string attachDir = "";

                // PrevID is sent and NextID is updated by the server. Both are then stored as the
                // server's next id.
                int autoNumberPrevID = Settings.GetIntegerSetting("New" + recordset.GetRsetName() + "PrevID");
                int autoNumberNextID = Settings.GetIntegerSetting("New" + recordset.GetRsetName() + "NextID");
                int autoNumberMethod = 0;
                bool autoEvent = false;
                bool autoInspection = false;
                string featureClassName = recordset.GetRsetName();
                // For example, "_X" becomes "$\X". A name without a leading underscore just gets
                // the prefix.
                if (featureClassName.IndexOf("_") == 0)
                {
                    featureClassName = featureClassName.Substring(1);
                }
                featureClassName = "$" + '\\' + featureClassName;

                remoteService.Timeout = 10000;
                remoteService.GetFieldSettings(deviceID, featureClassName, "ID",
                    ref prefix, ref suffix, autoNumberPrevID, ref autoNumberNextID,
                    ref autoNumberMethod, ref autoEvent, ref autoInspection, ref attachDir);

                Settings.SetSetting("New" + recordset.GetRsetName() + "Prefix", prefix);
                Settings.SetSetting("New" + recordset.GetRsetName() + "Suffix", suffix);
                Settings.SetSetting("New" + recordset.GetRsetName() + "PrevID", autoNumberNextID.ToString());
                Settings.SetSetting("New" + recordset.GetRsetName() + "NextID", autoNumberNextID.ToString());
                Settings.SetSetting("New" + recordset.GetRsetName() + "AutoNumberMethod", autoNumberMethod.ToString());
                Settings.SetBoolSetting(GetClassName(recordset.GetRsetName()) + "AutoEvent", autoEvent);
                Settings.SetBoolSetting(GetClassName(recordset.GetRsetName()) + "AutoInspection", autoInspection);
                Settings.SetSetting(GetClassName(recordset.GetRsetName()) + "AttachmentsDir", attachDir);
            }
        }

		/// <summary>
		/// Returns -1 when recordset1 must come before recordset2, 1 when it must come after, and 0
		/// when there is no rule. A table that another references comes first, and an ancestor
		/// comes before its descendants.
		/// </summary>
		protected int CompareTwoRsets(Recordset recordset1, Recordset recordset2)
        {
            for (int i = 0; i < recordset1.GetFields().Count; i++)
            {
                if (recordset1.GetFields()[i].ReferencedTable == recordset2.GetRsetName())
                {
                    return 1;
                }
            }

            for (int i = 0; i < recordset2.GetFields().Count; i++)
            {
                if (recordset2.GetFields()[i].ReferencedTable == recordset1.GetRsetName())
                {
                    return -1;
                }
            }

            // Check to see if recordset1 is an ancestor of the other recordset.
            // If it is, then the other recordset needs to come first in the sort.
            if (IsRsetADescendant(recordset1, recordset2.GetRsetName()))
            {
                return -1;
            }
            if (IsRsetADescendant(recordset2, recordset1.GetRsetName()))
            {
                return 1;
            }

            // Survey categories come before observations that have the same feature class prefix.
            // For example, "_XcgSurveyCategories" comes before "_XcgObservations", because both
            // leave "_X".
            if (recordset1.GetRsetName().EndsWith("cgSurveyCategories") &&
                recordset2.GetRsetName().EndsWith("cgObservations"))
            {
                string rSetName1 = recordset1.GetRsetName();
                string rSetName2 = recordset2.GetRsetName();

                string rSetEnd = "cgSurveyCategories";
                string featureClassName1 = rSetName1.Substring(0, rSetName1.Length - rSetEnd.Length);

                rSetEnd = "cgObservations";
                string featureClassName2 = rSetName2.Substring(0, rSetName2.Length - rSetEnd.Length);

                if (featureClassName1 == featureClassName2)
                {
                    return -1;
                }
            }

            return 0;
        }

		protected bool IsRsetADescendant(Recordset recordset, String nameOfPossibleDescendant)
        {
            // Depth-first search through GetChildRsets at every level below recordset.
            foreach (Recordset childRset in recordset.GetChildRsets())
            {
                if (childRset.GetRsetName() == nameOfPossibleDescendant)
                {
                    return true;
                }
                else if (IsRsetADescendant(childRset, nameOfPossibleDescendant))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Create Tables that store primary keys that are used to track oids from the server.
        /// </summary>
        /// <param name="recordsets">List of all of the recordsets.</param>
        protected DataSet CreateOIDOnlyDataTables(List<Recordset> recordsets, bool antiTable)
        {
            DataSet tables = new DataSet();
            for (int i = 0; i < recordsets.Count; i++)
            {
                // Rset lookup tables are included only in anti-table requests.
                if (!antiTable && recordsets[i].GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
                {
                    continue;
                }

                DataTable dt = new DataTable(recordsets[i].GetShareName());
                List<FieldDefinition> fields = recordsets[i].GetFields();
                // Attachment tables also send their parent key and file details, so the server can
                // compare files.
                if (recordsets[i].GetShareName().EndsWith("_cgAttachments"))
                {
                    dt.Columns.Add(fields[0].CGFieldUID, GetFieldType(fields[0].MobileType));
                    dt.Columns.Add(fields[1].CGFieldUID, GetFieldType(fields[1].MobileType));
                    dt.Columns.Add("cgLastModified", System.Type.GetType("System.String"));
                    dt.Columns.Add("_Attachment", System.Type.GetType("System.String"));
                    dt.Columns.Add("_FileDateTime", System.Type.GetType("System.String"));
                }
                else
                {
                    dt.Columns.Add(fields[0].CGFieldUID, GetFieldType(fields[0].MobileType));
                    dt.Columns.Add("cgLastModified", System.Type.GetType("System.String"));
                }
                tables.Tables.Add(dt);
            }
            return tables;
        }

        protected DataSet CreateDatasetForGeoLinearDownload(Recordset parentRecordset, Recordset recordset)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable(parentRecordset.GetShareName());
            List<FieldDefinition> fields = parentRecordset.GetFields();
            dt.Columns.Add(fields[0].CGFieldUID, GetFieldType(fields[0].MobileType));
            dt.Columns.Add("cgLastModified", System.Type.GetType("System.String"));
            ds.Tables.Add(dt);

            dt = new DataTable(recordset.GetShareName());
            fields = recordset.GetFields();
            foreach (FieldDefinition field in fields)
            {
                dt.Columns.Add(field.NavUID, GetFieldType(field.MobileType));
            }
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>
        /// Create tables used solely to insert or update data.
        /// </summary>
        /// <param name="recordset">The recordset.</param>
        protected DataSet CreateDatasetForDownload(Recordset recordset)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable(recordset.GetShareName());
            List<FieldDefinition> fields = recordset.GetFields();
            foreach (FieldDefinition field in fields)
            {
                dt.Columns.Add(field.NavUID, GetFieldType(field.MobileType));
            }
            ds.Tables.Add(dt);
            return ds;
        }

        protected List<int> GetOIDList(string tableName, string oidColumnName)
        {
            List<int> oidList = new List<int>();

            string strSQL = string.Format(@"SELECT {0} FROM {1} ORDER BY {0}", oidColumnName, tableName);

            // A failed query ends the download, so the server never gets an empty or partial
            // list of the local rows.
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SafeDataReader dr = null;
            try
            {
                conn = DbaseConnManager.GetConnection();
                cmd = new SqlCeCommand(strSQL, conn);
                dr = new SafeDataReader(cmd.ExecuteReader());
                while (dr.Read())
                {
                    oidList.Add(dr.GetInt32(0));
                }
            }
            catch (Exception ex)
            {
                throw new MobileException("Unable to read the device's " + tableName + " oids. " + ex.Message);
            }
            finally
            {
                // The connection is shared and stays open.
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (dr != null)
                {
                    dr.Dispose();
                }
            }

            return oidList;
        }

        protected List<int> GetSimpleLookupOIDList(string lookupType)
        {
            List<int> oidList = new List<int>();

            string strSQL = string.Format(@"SELECT ValueOid FROM SimpleLookup WHERE LookupType={0} ORDER BY ValueOid", 
                DatabaseUtilities.FormatStringValue(lookupType));

            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SafeDataReader dr = null;
            try
            {
                conn = DbaseConnManager.GetConnection();
                cmd = new SqlCeCommand(strSQL, conn);
                dr = new SafeDataReader(cmd.ExecuteReader());
                while (dr.Read())
                {
                    oidList.Add(dr.GetInt32(0));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (dr != null)
                {
                    dr.Dispose();
                }
            }

            return oidList;
        }

        protected void GetData(List<Recordset> recordsets, bool antiTable, int dataClassification)
        {
            if (antiTable)
            {
                // recordsets[0] names the group in messages, filters and settings keys.
                ChangeAction("Checking " + recordsets[0].GetConceptualName() + " Lookups");
            }
            else
            {
                ChangeAction("Checking " + recordsets[0].GetConceptualName());
            }

            try
            {
				bool hasGeoconnectedLinear = false;
				List<int> geoLinearParentOidsToDownload = new List<int>();
				List<int> geoLinearParentOidsToDelete = new List<int>();

				// This single byte is the delimiter that separates the fields inside every result
				// string the server returns. All the parsing below splits on it.
				byte[] b = { 28 };
				string delim = System.Text.Encoding.ASCII.GetString(b, 0, 1);

				DataSet dataSet = CreateOIDOnlyDataTables(recordsets, antiTable);
				string syncFilter = Settings.GetSetting("Sync" + recordsets[0].GetRsetName());
				syncFilter = syncFilter.Replace("[", "").Replace("]", "");
				bool emptyFilter = Settings.GetBoolSetting("EmptyFilter" + recordsets[0].GetRsetName());

				// When the local table is empty, the saved filter is dropped, so the server sends
				// everything instead of only changes.
				if (!CheckIfRecordsExistInTable(recordsets[0].GetRsetName()))
				{
					syncFilter = "";
					emptyFilter = false;
				}

				CheckIfSyncCancelled();
				string newFilter = syncFilter;
				
                remoteService.Timeout = 3600000;
				// Returns whether deletions exist. If they do, the device sends its full oid list
				// for comparison. Otherwise only the counts are fetched.
				bool hasDeletedRecords = remoteService.LoadOIDLists(dataSet, ref newFilter, ref emptyFilter, dataClassification, DeviceID.GetDeviceID(), "Getting " + recordsets[0].GetConceptualName());

                foreach (Recordset groupRecordset in recordsets)
                {
                    if (groupRecordset.GetRecordsetType() == RecordsetType.EditableGroup)
                    {
                        // EditableGroup marks the presence of geoconnected linear data. The oids
                        // of the parent rows changed below are collected so their coordinates can
                        // be reloaded.
                        hasGeoconnectedLinear = true;
                        break;
                    }
                }

                int recordsLeftToProcess = 0;
                int recordsToInsert = 0;
                int recordsToUpdate = 0;

                foreach (Recordset recordset in recordsets)
                {
                    if (!antiTable && recordset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
                    {
                        continue;
                    }

                    DataSet ds = CreateDatasetForDownload(recordset);

                    recordsLeftToProcess = 0;
                    recordsToInsert = 0;
                    recordsToUpdate = 0;
                    CheckIfSyncCancelled();
                    string nowServing = "Checking for Updates";

					if (recordset.GetRecordsetType() == RecordsetType.EditableGroup)
					{
						// The group recordset is processed only with oids gathered from recordsets
						// handled earlier in this loop, so it must come after them in the list.
						DownloadGeoconnectedLinearChanges(recordsets[0], recordset, geoLinearParentOidsToDownload, geoLinearParentOidsToDelete);
						continue;
					}					

					if (hasDeletedRecords)
					{
						List<int> oids = GetOIDList(recordset.GetRsetName(), ds.Tables[0].Columns[0].ColumnName);
						CheckIfSyncCancelled();
						remoteService.Timeout = 3600000;
						remoteService.CompareOIDLists(ds.Tables[0].TableName, oids.ToArray(), syncFilter,
								ref recordsToInsert, ref recordsToUpdate, ref recordsLeftToProcess, DeviceID.GetDeviceID(), nowServing);
					}
					else
					{
                        remoteService.Timeout = 3600000;
						remoteService.GetOIDLists(ds.Tables[0].TableName, ref recordsToInsert, ref recordsToUpdate, ref recordsLeftToProcess, DeviceID.GetDeviceID(), nowServing);
					}

					DeleteOIDsEntry deleter = null;
					// For an rset shared between packets, deletions are only collected here.
					// Download applies them once every packet has been processed.
					SharedRsetDeleter matchingDeleter = sharedRsetDeleterList.GetDeleter(recordset.GetRsetName());
					if (matchingDeleter != null)
					{
						deleter = new DeleteOIDsEntry();
						matchingDeleter.entries.Add(deleter);
					}

                    while (recordsLeftToProcess > 0)
                    {
                        CheckIfSyncCancelled();
                        remoteService.Timeout = 3600000;
                        int[] oidsToDelete = remoteService.DownloadOIDsToDelete(DeviceID.GetDeviceID(), "Downloading list of records to delete");

                        CheckIfSyncCancelled();
                        // A batch that is empty or null while rows are still pending would never
                        // bring the counter down, so it is treated as a failure.
                        if (oidsToDelete == null || oidsToDelete.GetLength(0) == 0)
                        {
                            throw new MobileException("Unable to download list of records to delete");
                        }

                        List<int> oidlist = new List<int>(oidsToDelete);
                        if (hasGeoconnectedLinear)
                        {
                            geoLinearParentOidsToDelete.AddRange(oidsToDelete);
                        }

                        // The server's pending count goes down by the size of each batch, and the
                        // loop ends at zero or below.
                        recordsLeftToProcess -= oidlist.Count;

						if (deleter != null)
						{
							deleter.oidsToDelete.AddRange(oidlist);
						}
						else
						{
							string deletingMsg = "";
							if (recordsLeftToProcess > 0)
							{
								deletingMsg = "    Processing " + oidlist.Count + " " + recordset.GetConceptualName() + ", " + recordsLeftToProcess + " pending";
							}
							else
							{
								deletingMsg = "    Processing " + oidlist.Count + " " + recordset.GetConceptualName();
							}

							ChangeAction(deletingMsg);
							DeleteRecordsByOIDs(recordset, oidlist);
						}
                    }

                    while (recordsToInsert > 0)
                    {
                        CheckIfSyncCancelled();
                        remoteService.Timeout = 3600000;
                        string[] results = remoteService.DownloadChanges(ds, DeviceID.GetDeviceID(), "Downloading Changes");

                        CheckIfSyncCancelled();
                        if (results == null || results.GetLength(0) == 0)
                        {
                            throw new MobileException("Unable to download inserts");
                        }

                        recordsToInsert -= results.GetLength(0);

                        string storingMsg = "";
                        if (recordsToInsert > 0)
                        {
                            storingMsg = "    Storing " + results.GetLength(0) + " " + recordset.GetConceptualName() + ", " + recordsToInsert + " pending";
                        }
                        else
                        {
                            storingMsg = "    Storing " + results.GetLength(0) + " " + recordset.GetConceptualName();
                        }
                        ChangeAction(storingMsg);

						if (hasGeoconnectedLinear)
						{
							foreach (string result in results)
							{
								int delimLoc = result.IndexOf(delim);
								if (delimLoc > -1)
								{
									string oid = result.Substring(0, delimLoc);
									geoLinearParentOidsToDownload.Add(Convert.ToInt32(oid));
									geoLinearParentOidsToDelete.Add(Convert.ToInt32(oid));
								}
							}
						}

						PersistStringArray(recordset, results);
                    }

                    while (recordsToUpdate > 0)
                    {
                        CheckIfSyncCancelled();
                        remoteService.Timeout = 3600000;
                        string[] results = remoteService.DownloadChanges(ds, DeviceID.GetDeviceID(), "Downloading Changes");

                        CheckIfSyncCancelled();
                        if (results == null || results.GetLength(0) == 0)
                        {
                            throw new MobileException("Unable to download updates");
                        }

                        recordsToUpdate -= results.GetLength(0);

                        string updatingMsg = "";
                        if (recordsToUpdate > 0)
                        {
                            updatingMsg = "    Updating " + results.GetLength(0) + " " + recordset.GetConceptualName() + ", " + recordsToUpdate + " pending";
                        }
                        else
                        {
                            updatingMsg = "    Updating " + results.GetLength(0) + " " + recordset.GetConceptualName();
                        }
                        ChangeAction(updatingMsg);

                        List<int> oidlist = new List<int>();
                        foreach (string result in results)
                        {
                            oidlist.Add(Convert.ToInt32(result.Substring(0, result.IndexOf(delim))));
                        }
                        // An update is applied as a delete followed by a reinsert of the
                        // downloaded row. Rows still marked saved=1 are not deleted, and their
                        // reinsert hits the duplicate-key skip.
                        DeleteRecordsByOIDs(recordset, oidlist);

						if (hasGeoconnectedLinear)
						{
							foreach (string result in results)
							{
								int delimLoc = result.IndexOf(delim);
								if (delimLoc > -1)
								{
									string oid = result.Substring(0, delimLoc);
									geoLinearParentOidsToDownload.Add(Convert.ToInt32(oid));
									geoLinearParentOidsToDelete.Add(Convert.ToInt32(oid));
								}
							}
						}

                        PersistStringArray(recordset, results);
                    }

                    // Reset after the first recordset that is processed, so only that recordset's
                    // oids feed the geoconnected lists.
                    hasGeoconnectedLinear = false;
                }
                // The new filter and the empty flag are saved only after every recordset has
                // downloaded. A failure leaves the old filter, so the same changes are requested
                // again.
                Settings.SetSetting("Sync" + recordsets[0].GetRsetName(), newFilter);
                Settings.SetBoolSetting("EmptyFilter" + recordsets[0].GetRsetName(), emptyFilter);
            }
            catch (System.Net.WebException ex)
            {
                throw new MobileException("Problem getting " + recordsets[0].GetConceptualName() + ". " + WebException.Parse(ex));
            }
            catch (System.InvalidOperationException)
            {
                throw new MobileException("Unable to connect to the mobile server.");
            }
            catch (System.Exception ex)
            {
                // Any other failure is rethrown as a plain Exception carrying the conceptual name.
                // Web failures become MobileException.
                throw new System.Exception("Problem getting " + recordsets[0].GetConceptualName() + ". " + ex.Message);
            }
        }

        protected void GetSimpleLookupData(string tableName, string fieldName, string conceptualName)
        {
            ChangeAction("Checking " + conceptualName);

            try
            {
                byte[] b = { 28 };
                string delim = System.Text.Encoding.ASCII.GetString(b, 0, 1);

                DataSet dsOid = new DataSet();
                DataTable dt;

                dt = new DataTable(tableName);
                dt.Columns.Add(tableName + "OID", GetFieldType("Integer"));
                dt.Columns.Add("cgLastModified", System.Type.GetType("System.String"));
                dsOid.Tables.Add(dt);

                string syncFilter = Settings.GetSetting("Sync" + tableName);
                syncFilter = syncFilter.Replace("[", "").Replace("]", "");
                bool emptyFilter = Settings.GetBoolSetting("EmptyFilter" + tableName);

                // SimpleLookup holds all simple lookups under LookupType. No rows of this type
                // means a full download.
                if (!CheckIfSimpleLookupRecordsExists(tableName))
                {
                    syncFilter = "";
                    emptyFilter = false;
                }

				CheckIfSyncCancelled();
                string newFilter = syncFilter;

                remoteService.Timeout = 3600000;
                bool hasDeletedRecords = remoteService.LoadOIDLists(dsOid, ref newFilter,
                    ref emptyFilter, DATACLASSIFICATION_LIBRARY, DeviceID.GetDeviceID(),
                    "Getting " + conceptualName);

                int recordsToInsert = 0;
                int recordsToUpdate = 0;
                int recordsLeftToProcess = 0;

                DataSet ds = new DataSet();
                DataTable table = new DataTable(tableName);
                table.Columns.Add(tableName + "OID", GetFieldType("Integer"));
                table.Columns.Add(fieldName, GetFieldType("String"));
                ds.Tables.Add(table);

                recordsToInsert = 0;
                recordsToUpdate = 0;
                recordsLeftToProcess = 0;

                CheckIfSyncCancelled();
                string nowServing = "Checking for Updates";

                if (hasDeletedRecords)
                {
                    List<int> oids = GetSimpleLookupOIDList(tableName);
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    remoteService.CompareOIDLists(ds.Tables[0].TableName, oids.ToArray(), syncFilter,
                            ref recordsToInsert, ref recordsToUpdate,
                            ref recordsLeftToProcess, DeviceID.GetDeviceID(), nowServing);
                }
                else
                {
                    remoteService.Timeout = 3600000;
                    remoteService.GetOIDLists(ds.Tables[0].TableName, ref recordsToInsert,
                        ref recordsToUpdate, ref recordsLeftToProcess,
                        DeviceID.GetDeviceID(), nowServing);
                }

                while (recordsLeftToProcess > 0)
                {
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    int[] oidsToDelete = remoteService.DownloadOIDsToDelete(
                        DeviceID.GetDeviceID(),
                        "Downloading list of records to delete");

                    CheckIfSyncCancelled();
                    if (oidsToDelete == null || oidsToDelete.GetLength(0) == 0)
                    {
                        throw new MobileException("Unable to download list of records to delete");
                    }

                    List<int> oidlist = new List<int>(oidsToDelete);

                    recordsLeftToProcess -= oidlist.Count;

                    string deletingMsg = "";
                    if (recordsLeftToProcess > 0)
                    {
                        deletingMsg = "    Processing " + oidlist.Count + " " + conceptualName + ", " + recordsLeftToProcess + " pending";
                    }
                    else
                    {
                        deletingMsg = "    Processing " + oidlist.Count + " " + conceptualName;
                    }

                    ChangeAction(deletingMsg);
                    DeleteSimpleLookupsByOIDs(oidlist, tableName);
                }

                while (recordsToInsert > 0)
                {
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.DownloadChanges(ds,
                        DeviceID.GetDeviceID(),
                        "Downloading Changes");

                    CheckIfSyncCancelled();
                    if (results == null || results.GetLength(0) == 0)
                    {
                        throw new MobileException("Unable to download inserts");
                    }

                    recordsToInsert -= results.GetLength(0);

                    string storingMsg = "";
                    if (recordsToInsert > 0)
                    {
                        storingMsg = "    Storing " + results.GetLength(0) + " " + conceptualName + ", " + recordsToInsert + " pending";
                    }
                    else
                    {
                        storingMsg = "    Storing " + results.GetLength(0) + " " + conceptualName;
                    }
                    ChangeAction(storingMsg);
                    // The true flag deletes matching oids before inserting, so an existing value
                    // is replaced.
                    PersistStringArrayToSimpleLookupTable(tableName, results, true);
                }

                while (recordsToUpdate > 0)
                {
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.DownloadChanges(ds,
                        DeviceID.GetDeviceID(),
                        "Downloading Changes");

                    CheckIfSyncCancelled();
                    if (results == null || results.GetLength(0) == 0)
                    {
                        throw new MobileException("Unable to download updates");
                    }

                    recordsToUpdate -= results.GetLength(0);

                    string updatingMsg = "";
                    if (recordsToUpdate > 0)
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + conceptualName + ", " + recordsToUpdate + " pending";
                    }
                    else
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + conceptualName;
                    }
                    ChangeAction(updatingMsg);
                    PersistStringArrayToSimpleLookupTable(tableName, results, true );
                }

                Settings.SetSetting("Sync" + tableName, newFilter);
                Settings.SetBoolSetting("EmptyFilter" + tableName, emptyFilter);
            }
            catch (System.Net.WebException ex)
            {
                throw new MobileException("Problem getting " + conceptualName + ". " + WebException.Parse(ex));
            }
            catch (System.InvalidOperationException)
            {
                throw new MobileException("Unable to connect to the mobile server.");
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Problem getting " + conceptualName + ". " + ex.Message);
            }
        }

		/// <summary>
		/// Download additional geoconnected linear coordinates from the server.
		/// </summary>
		/// <param name="parentRecordset">The ancestral geoconnected linear parent recordset of the feature class that contains the feature(s) losing/gaining coordinates.</param>
		/// <param name="recordset">The recordset of the geoconnected linear feature class that has features gaining/losing coordinates.</param>
		/// <param name="geoLinearParentOidsToDownload">The list of geoconnected linear parent recordset feature ids to download.</param>
		/// <param name="geoLinearParentOidsToDelete">The list of geoconnected linear parent recordset feature ids to delete.</param>
		protected void DownloadGeoconnectedLinearChanges(Recordset parentRecordset, Recordset recordset, List<int> geoLinearParentOidsToDownload, List<int> geoLinearParentOidsToDelete)
		{
			CheckIfSyncCancelled();
			// Coordinates of deleted or changed parents are removed before the downloaded ones are
			// reinserted.
			DeleteGeoConnectedCoordinates(recordset, geoLinearParentOidsToDelete);

			CheckIfSyncCancelled();
			DataSet ds = CreateDatasetForGeoLinearDownload(parentRecordset, recordset);
			// Coordinates are requested for at most 100 parent oids per call.
			while (geoLinearParentOidsToDownload.Count > 0)
			{
				int numOids = geoLinearParentOidsToDownload.Count;
				if (numOids > 100)
				{
					numOids = 100;
				}

				int[] oids = new int[numOids];
				for (int j = 0; j < numOids; j++)
				{
					oids[j] = geoLinearParentOidsToDownload[j];
				}
				geoLinearParentOidsToDownload.RemoveRange(0, numOids);

                remoteService.Timeout = 3600000;
                string[] results = remoteService.DownloadGeoconnectedLinearChanges(ds, oids, DeviceID.GetDeviceID(), "Downloading Changes");

				// An empty answer for a batch is skipped without error, unlike the inserts and
				// updates in GetData.
				if (results != null && results.GetLength(0) != 0)
				{
					string storingMsg = "";
					if (geoLinearParentOidsToDownload.Count > 0)
					{
						storingMsg = "    Storing " + numOids + " " + recordset.GetConceptualName() + ", " + geoLinearParentOidsToDownload.Count + " pending";
					}
					else
					{
						storingMsg = "    Storing " + numOids + " " + recordset.GetConceptualName();
					}
					ChangeAction(storingMsg);

					PersistStringArray(recordset, results);
				}
			}
		}

        /// <summary>
        /// Download attachments from the server.
        /// </summary>
        /// <param name="packet">The synchronization packet containing the recordsets.</param>
        protected void DownloadAttachments(SyncPacket packet)
        {
            string nowServing = String.Empty;
            System.GC.Collect();

            nowServing = string.Format("Checking {0} Attachments", packet.TopLevelRset.GetConceptualName());
            ChangeAction(nowServing);
           
            foreach (Recordset recordset in packet.Recordsets)
            {
                if (recordset.GetRecordsetType() == RecordsetType.AttachmentsTable)
                {
                    DownloadAttachmentsProcessor(recordset, StringUtils.GetRSetConceptualNameFromNamespace(recordset.GetType().Namespace));
                }
            }
        }

        /// <summary>
        /// Get the path to the attachments.
        /// </summary>
        /// <param name="pageName">The name of the page.</param>
        /// <returns>The path to the attachments.</returns>
        protected string GetAttachPath(string pageName)
        {
            string attachPath = DirectoryService.AttachmentsDir;
            if (!Directory.Exists(attachPath))
            {
                // Only the default Attachments folder is created automatically. A configured
                // folder elsewhere must already exist.
                if (attachPath == DirectoryService.QuateRioDir +
                        "Attachments\\")
                {
                    Directory.CreateDirectory(attachPath);
                }
                else
                {
                    throw new MobileException(string.Format("Attachments Directory {0} does not exist.", attachPath));
                }
            }

            // Subfolders are per page.
            attachPath = attachPath + "\\" + pageName + "\\";
            if (!Directory.Exists(attachPath))
            {
                Directory.CreateDirectory(attachPath);
            }

            return attachPath;
        }

        /// <summary>
        /// Download attachments from the server.
        /// </summary>
        /// <param name="recordset">The recordset.</param>
        /// <param name="pageName">The name of the page.</param>
        protected void DownloadAttachmentsProcessor(Recordset recordset, string pageName)
        {
            CheckIfSyncCancelled();
            string destDir = GetAttachPath(pageName);

            string OIDField = recordset.GetFields()[0].CGFieldUID;
            string rSetTableName = recordset.GetRsetName();
            List<AttachmentInfo> attachmentInfos = new List<AttachmentInfo>();
            AttachmentInfo attachmentInfo;
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format("Select {0}, _Attachment, dateonserver, sizeonserver From {1}", OIDField, rSetTableName);

            using (SqlCeCommand cmdrSetRecords = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrSetRecords = new SafeDataReader(cmdrSetRecords.ExecuteReader()))
                {
                    while (srdrSetRecords.Read())
                    {
                        attachmentInfo = new AttachmentInfo();
                        attachmentInfo.oid = srdrSetRecords.GetInt32(0);
                        attachmentInfo.filepath = srdrSetRecords.GetString(1);
                        attachmentInfo.filedateTime = srdrSetRecords.GetString(2);
                        attachmentInfo.filesize = srdrSetRecords.GetInt32(3);

                        // Set values so that we always get the file if we don't have it.
                        try
                        {
                            string filename = StringUtils.GetFileNameFromPath(attachmentInfo.filepath);
                            if (!File.Exists(destDir + filename))
                            {
                                // Clearing the date and size makes the server report this file as
                                // changed, so a missing local file is always downloaded.
                                attachmentInfo.filedateTime = "";
                                attachmentInfo.filesize = 0;
                            }
                        }
                        catch (MobileException)
                        {
                            attachmentInfo.filedateTime = "";
                            attachmentInfo.filesize = 0;
                        }

                        attachmentInfos.Add(attachmentInfo);

                        // Files are checked in batches of 100. CheckAttachments clears the list
                        // after each batch, and the remainder is handled after the loop.
                        if (attachmentInfos.Count >= 100)
                        {
                            CheckAttachments(attachmentInfos, rSetTableName, OIDField, destDir);
                        }
                    }

                    if (attachmentInfos.Count > 0)
                    {
                        CheckAttachments(attachmentInfos, rSetTableName, OIDField, destDir);
                    }
                }
            }
        }

        protected void CheckAttachments(List<AttachmentInfo> attachmentInfos, string tableName, string oidColumn, string destDir)
        {
            CheckIfSyncCancelled();
            remoteService.Timeout = 3600000;
            
			// Check attachments not only checks to see
            // if the file is updated, it also gets the new
            // info from the server at the same time.			
            int[] updates = remoteService.CheckAttachments(DeviceID.GetDeviceID(), attachmentInfos.ToArray());
            // A null answer means the batch is not cleared here. When it comes from the in-loop
            // call, the list keeps growing and the next row resends every entry.
            if (updates == null)
            {
                return;
            }

            // i is the 1-based position for progress, and each update value is an index into
            // attachmentInfos.
            int i = 1;
            foreach (int update in updates)
            {
                CheckIfSyncCancelled();
                DownloadAttachment(
                    attachmentInfos[update].filepath, 
                    tableName, 
                    oidColumn, 
                    attachmentInfos[update].oid, 
                    destDir, 
                    i, 
                    updates.GetLength(0));
                    i++;
            }
            attachmentInfos.Clear();
        }

        protected void DownloadAttachment(string srcPath, string tableName, string oidColumn, int oid, string destDir, int attachIndex, int attachTotal)
        {
            // We should always get the updated attachment dates and sizes, so if they aren't the same on
            // the server, we won't get stuck with using the old ones.
            byte[] file;
            string dateOnServer = "";
            int sizeOnServer = 0;

            try
            {
                remoteService.Timeout = 3600000;
                file = remoteService.DownloadAttachment(DeviceID.GetDeviceID(), srcPath, ref dateOnServer, ref sizeOnServer);
                // A null file is skipped without recording an error.
                if (file == null)
                {
                	return;
                }
				
				string nowServing = string.Format("    Downloading {0}", StringUtils.GetFileNameFromPath(srcPath));
                ChangeAction(nowServing);
            }
            catch (System.Net.WebException)
            {
                string nowServing = "        1 error(s) occurred.";
                ChangeAction(nowServing);
                syncResults.Add(new SyncError("", "", "", 0,
                            string.Format("Unable to download attachment {0}. The file may be to large.\n", srcPath),
                            "Download Attachment Error", 0, 0, 0));
                return;
            }
            catch (System.InvalidOperationException)
            {
                throw new MobileException("Unable to connect to the mobile server.");
            }

            string filename = string.Empty;
            try
            {
                filename = StringUtils.GetFileNameFromPath(srcPath);
            }
            catch (MobileException)
            {
            	return;
            }
			
            string destPath = destDir + filename;
            try
            {
                if (!File.Exists(destPath))
                {
                    FileStream fileStream = File.Create(destPath);
                    fileStream.Close();
                }

                using (BinaryWriter writer = new BinaryWriter(File.Open(destPath, FileMode.Truncate)))
                {
                    writer.Write(file);
                }

                // The server's date and size are stored only after the file is written, so the
                // next check compares against what the device actually holds.
                UpdateAttachmentServerInfo(tableName, oidColumn, oid, dateOnServer, sizeOnServer);

				System.GC.Collect();
            }
            catch (System.Exception)
            {
                throw new System.Exception("Problem writing " + destPath);
            }
        }

        /// <summary>
        /// Update the dateOnServer and sizeOnServer fields fo the attachment in the database.
        /// </summary>
        /// <param name="tableName">The name of the attachments table.</param>
        /// <param name="oidColumn">The OID field in the attachments table.</param>
        /// <param name="oid">The OID of the attachment record.</param>
        /// <param name="dateOnServer">The date on the server when the attachment was downloaded.</param>
        /// <param name="sizeOnServer">The size of the attachment when downloaded.</param>
        private void UpdateAttachmentServerInfo(string tableName, string oidColumn, int oid, string dateOnServer, int sizeOnServer)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = "UPDATE {0} SET dateonserver={1}, sizeonserver={2} WHERE {3}={4}";
            strSQL = string.Format(strSQL, tableName, DatabaseUtilities.FormatStringValue(dateOnServer), sizeOnServer, oidColumn, oid);
            using (SqlCeCommand cmdUpdate = new SqlCeCommand(strSQL, conn))
            {
                cmdUpdate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Goes through the attachments table and determines which attachments need to be uploaded. These are
        /// the attachments that have had a capture state of process pending. Sends the list to the server and
        /// has the server send back which attachments are needed. goes through list and gets the attachments and
        /// sends it to the server.
        /// </summary>
        /// <param name="recordset">The attachments recordset.</param>
        /// <param name="pageName">The name of the page.</param>
        protected void UploadAttachmentFiles(Recordset recordset, string pageName)
        {
            if (recordset.GetRecordsetType() != RecordsetType.AttachmentsTable)
            {
                return;
            }

            CheckIfSyncCancelled();

            DataSet ds = new DataSet();
            SqlCeConnection conn;
            string strSQL;

            try
            {
                conn = DbaseConnManager.GetConnection();
                strSQL = string.Format("Select _Attachment From {0} where captured=1 order by _FileDateTime asc", recordset.GetRsetName());
                using (SqlCeDataAdapter cmdrSetFiles = new SqlCeDataAdapter(strSQL, conn))
                {
                    cmdrSetFiles.Fill(ds, recordset.GetRsetName());
                }
            }
            catch (Exception ex)
            {
                throw new MobileException("Unable to get list of attachments for " + pageName + ". " + ex.ToString());
            }

            string srcPath;
            foreach (DataRow dr in ds.Tables[recordset.GetRsetName()].Rows)
            {
                srcPath = (string)dr["_Attachment"];
                CheckIfSyncCancelled();
                UploadAttachment(srcPath, pageName);
            }
        }

        /// <summary>
        /// Upload an attachment to the server.
        /// </summary>
        /// <param name="srcPath">The attachment field in the attachments table in the format _AttachDir + "\"+ATTACH_DIR+"\"+filename.</param>
        /// <param name="pageName">The name of the product that will determine what directory the file will be stored in.</param>
        protected void UploadAttachment(string srcPath, string pageName)
        {
            // Files are read from the page folder by file name only, whatever directory the stored
            // path names. A missing file is skipped silently.
            string attachPath = DirectoryService.AttachmentsDir + pageName + "\\" + StringUtils.GetFileNameFromPath(srcPath);

            byte[] file = null;
            if (!File.Exists(attachPath))
            {
                return;
            }

            string nowServing = "Uploading Attachment " + StringUtils.GetFileNameFromPath(srcPath);
            ChangeAction(nowServing);

            try
            {
                FileInfo fileInfo = new FileInfo(attachPath);
                using (BinaryReader reader = new BinaryReader(File.Open(attachPath, FileMode.Open)))
                {
                    file = reader.ReadBytes((int)fileInfo.Length);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Problem reading " + attachPath + ". " + ex.ToString());
            }

            try
            {
                remoteService.Timeout = 3600000;
                remoteService.UploadAttachment(DeviceID.GetDeviceID(), file, srcPath);
            }
            catch (System.Net.WebException)
            {
                nowServing = "    1 error(s) occurred.";
                ChangeAction(nowServing);
                this.attachmentErrors = true;
                this.syncResults.Add(new SyncError("", "", "", 0,
                            string.Format("Unable to upload attachment {0}. The filesize may be more than the servers limit. Please backup the file to another location or manually copy the file to the Navigator project home.\n", attachPath),
                            "Upload Attachment Error", 0, 0, 0));
            }
            catch (System.InvalidOperationException)
            {
                throw new MobileException("Unable to connect to the mobile server.");
            }
        }

        /// <summary>
        /// Update the route lookup from the server in chunks.  If the lookup table is empty,
        /// a fresh copy of the routes is downloaded.
        /// </summary>
        private void ValidateRoutes()
        {
            CheckIfSyncCancelled();

            foreach (LookupTable lookup in this.lookupManager.GetLookupTables())
            {
                string tableName = lookup.tableName;

                // Only the cgRoutes lookup is handled here, and the loop stops after it.
                if (tableName != "cgRoutes")
                {
                    continue;
                }

                DataSet ds = new DataSet();
                DataTable dt;

                dt = new DataTable("_cgRoutes");
                dt.Columns.Add("_cgRoutesOid", GetFieldType("Integer"));
                dt.Columns.Add("STREETNAME", GetFieldType("String"));
                ds.Tables.Add(dt);

                // hasRecords is true when rows already exist. It keeps the saved filter and makes
                // each chunk replace existing oids. With no rows, the filter is cleared for a full
                // download.
                bool hasRecords = CheckIfSimpleLookupRecordsExists("cgRoutes");

                string newFilter = Settings.GetSetting("LastRouteSync");
                //if the table is empty, make sure we get a fresh copy of this lookup
                if (!hasRecords)
                {
                    newFilter = "";
                }
				
				CheckIfSyncCancelled();
                remoteService.Timeout = 3600000;
                int numTables = remoteService.LoadReferenceDataIntoCache(DeviceID.GetDeviceID(), ds, ref newFilter);

                // The server returns the number of cached chunks left through numTables. The loop
                // pulls chunks until none remain.
                while (numTables > 0)
                {
					CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.GetReferenceDataFromCache(DeviceID.GetDeviceID(), ref numTables);
                    string updatingMsg = "";
                    if (numTables > 0)
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + lookup.conceptualName + ", " + numTables + " pending";
                    }
                    else
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + lookup.conceptualName;
                    }
                    ChangeAction(updatingMsg);
					CheckIfSyncCancelled();
                    PersistStringArrayToSimpleLookupTable("cgRoutes", results, hasRecords);
                }

                Settings.SetSetting("LastRouteSync", newFilter);

                // We are done with the routes
                break;
            }
        }

        /// <summary>
        /// Get the user defined lookups as one request (if the device supports it).
        /// </summary>
        private void GetComplexRefData()
        {
            string nowServing = "Checking Reference Data";
            ChangeAction(nowServing);

            byte[] b = { 28 };
            string delim = System.Text.Encoding.ASCII.GetString(b, 0, 1);

			CheckIfSyncCancelled();
            for (int i = 0; i < customLookups.Count; i++)
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable(customLookups[i].GetRsetName());
                List<FieldDefinition> fields = customLookups[i].GetFields();
                foreach (FieldDefinition field in fields)
                {
                    dt.Columns.Add(field.NavUID, GetFieldType(field.MobileType));
                }
                ds.Tables.Add(dt);

                bool hasRecords = CheckIfRecordsExistInTable(customLookups[i].GetRsetName());

                string newFilter = Settings.GetSetting("Last" + customLookups[i].GetRsetName() + "Sync");
                //if the table is empty, make sure we get a fresh copy of this lookup
                if (!hasRecords)
                {
                    newFilter = "";
                }

                CheckIfSyncCancelled();
                remoteService.Timeout = 3600000;
                int numTables = remoteService.LoadReferenceDataIntoCache(DeviceID.GetDeviceID(), ds, ref newFilter);

                while (numTables > 0)
                {
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.GetReferenceDataFromCache(DeviceID.GetDeviceID(), ref numTables);
                    string updatingMsg = "";
                    if (numTables > 0)
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + customLookups[i].GetConceptualName() + ", " + numTables + " pending";
                    }
                    else
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + customLookups[i].GetConceptualName();
                    }
                    ChangeAction(updatingMsg);
					
					CheckIfSyncCancelled();
                    // When we update a user defined lookup, we need to make sure we delete all the old records first
                    // so that there are no stray records that we have to look for and cause problems.
                    if (hasRecords)
                    {
                        List<int> oidlist = new List<int>();
                        foreach (string result in results)
                        {
                            oidlist.Add(Convert.ToInt32(result.Substring(0, result.IndexOf(delim))));
                        }
                        DeleteRecordsByOIDs(customLookups[i], oidlist);
                    }
                    PersistStringArray(customLookups[i], results);
                }

                // The filter is saved only after all chunks for this lookup are stored.
                Settings.SetSetting("Last" + customLookups[i].GetRsetName() + "Sync", newFilter);
            }
        }
        
		/// <summary>
        /// Get the user defined lookups as multiple requests.
        /// </summary>
        private void GetSimpleRefData()
        {
			CheckIfSyncCancelled();
            foreach (LookupTable lookup in this.lookupManager.GetLookupTables())
            {
                string tableName = lookup.tableName;
                DataSet ds = new DataSet();
                DataTable dt = new DataTable(lookup.tableName);
                dt.Columns.Add(lookup.tableName + "OID", GetFieldType("Integer"));
                dt.Columns.Add(lookup.fieldName, GetFieldType("String"));
                ds.Tables.Add(dt);

                bool hasRecords = CheckIfSimpleLookupRecordsExists(tableName);

                string newFilter = Settings.GetSetting("Last" + tableName + "Sync");
                //if the table is empty, make sure we get a fresh copy of this lookup
                if (!hasRecords)
                {
                    newFilter = "";
                }
				
				CheckIfSyncCancelled();
                remoteService.Timeout = 3600000;
                int numTables = remoteService.LoadReferenceDataIntoCache(DeviceID.GetDeviceID(), ds, ref newFilter);

                while (numTables > 0)
                {
					CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.GetReferenceDataFromCache(DeviceID.GetDeviceID(), ref numTables);
                    string updatingMsg = "";
                    if (numTables > 0)
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + lookup.conceptualName + ", " + numTables + " pending";
                    }
                    else
                    {
                        updatingMsg = "    Updating " + results.GetLength(0) + " " + lookup.conceptualName;
                    }
                    ChangeAction(updatingMsg);
					
					CheckIfSyncCancelled();
                    PersistStringArrayToSimpleLookupTable(tableName, results, hasRecords);
                }

                Settings.SetSetting("Last" + tableName + "Sync", newFilter);
            }
        }

        /// <summary>
        /// Perform a complete download from the Server to the Mobile Database
        /// Get inserts first then updates then deletes.
        /// </summary>
        public void Download()
        {
            GetSpecialTables();
            GetFieldSettings();
            GetBasemap();

            List<Recordset> recordsetsWithInserts;

            // Get all of the ReferenceData Feature Layers
            foreach (Recordset cLookup in customLookups)
            {
                recordsetsWithInserts = new List<Recordset>();
                recordsetsWithInserts.Add(cLookup);
                GetData(recordsetsWithInserts, false, DATACLASSIFICATION_LIBRARY);
            }

            foreach (LookupTable lookup in this.lookupManager.GetLookupTables())
            {
                GetSimpleLookupData(lookup.tableName, lookup.fieldName, lookup.conceptualName);
            }
            this.lookupManager.Reset();

            GetRatesData();

            // Get all of the EditableRsetLookupTables
            List<Recordset> recordsetsWithInserts2;
            List<string> seenRsetNames = new List<string>();
            List<Recordset> sharedRecordsets = new List<Recordset>();
            List<string> sharedRsetNames = new List<string>();

            foreach (SyncPacket packet in syncPackets)
            {
                foreach (Recordset recordset in packet.Recordsets)
                {
                    string rsetName = recordset.GetRsetName();
                    if (seenRsetNames.Contains(rsetName))
                    {
                        // Collects every rset name that appears in more than one packet, each
                        // added once, so its deletions can be deferred.
                        if (!(sharedRsetNames.Contains(rsetName)))
                        {
                            sharedRsetNames.Add(rsetName);
                            sharedRecordsets.Add(recordset);
                        }
                    }
                    else
                    {
                        seenRsetNames.Add(rsetName);
                    }
                }
            }

            foreach (Recordset recordset in sharedRecordsets)
            {
                sharedRsetDeleterList.Add(new SharedRsetDeleter(recordset));
            }

            // Get inserts for feature layers
            foreach (SyncPacket packet in syncPackets)
            {
                // Every packet is downloaded before the shared deletions below, so a row dropped
                // from one packet's view is not removed while another packet still has to be
                // checked.
                GetData(packet.Recordsets, false, DATACLASSIFICATION_EDITABLETABLE);
            }

            // Delete any records for shared recordsets
            foreach (SharedRsetDeleter curDeleter in sharedRsetDeleterList.deleters)
            {
                DeleteRecordsByOIDs(curDeleter.recordset, curDeleter.GetOidsToDelete());
            }

            // Get inserts for RSet Lookup Tables which don't have a packet
            foreach (Recordset curRset in rsetLookups)
            {
                recordsetsWithInserts2 = new List<Recordset>();
                recordsetsWithInserts2.Add(curRset);
                // Rset lookups use the anti-table flag, so their EditableRsetLookupTable rows are
                // included.
                GetData(recordsetsWithInserts2, true, DATACLASSIFICATION_ANTITABLE);
            }

            // Remove the inserted, updated, and problem record flags (clean up)
            List<Recordset> allEditableRsets = productsService.GetAllEditableRecordsets();
            for (int i = 0; i < allEditableRsets.Count; i++)
            {
                // Clears saved on every editable table, so rows that failed on this upload are
                // treated normally on the next sync.
                RemoveFlagsFromProblemRecords(allEditableRsets[i].GetRsetName());
            }

            // Get attachment files
            foreach (SyncPacket packet in syncPackets)
            {
                DownloadAttachments(packet);
            }
        }

        protected DataSet CreateRatesDataSet()
        {
            DataSet ret = new DataSet();
            for (int i = 0; i < ratesRsets.Count; i++)
            {
                DataTable dt = new DataTable(ratesRsets[i].GetRsetName());
                List<FieldDefinition> fields = ratesRsets[i].GetFields();
                foreach (FieldDefinition field in fields)
                {
                    dt.Columns.Add(field.CGFieldUID, GetFieldType(field.MobileType));
                }
                ret.Tables.Add(dt);
            }
            return ret;
        }

        /// <summary>
        /// Creates the tables used to update reference data.  Splits them into two
        /// datasets, one contain tables that will update records already in the database,
        /// the other with be used to update records that have possibly been inserted.
        /// </summary>
        /// <param name="emptyTables">Contains tables that should be inserted.</param>
        /// <param name="populatedTables">Contains tables that should be updated.</param>
        protected void CreateReferenceDataDataSet(DataSet emptyTables, DataSet populatedTables)
        {
            DataTable dt;

            for (int i = 0; i < customLookups.Count; i++)
            {
                dt = new DataTable(customLookups[i].GetRsetName());
                List<FieldDefinition> fields = customLookups[i].GetFields();
                foreach (FieldDefinition field in fields)
                {
                    dt.Columns.Add(field.CGFieldUID, GetFieldType(field.MobileType));
                }

                // If we find records in the table, we need to make sure
                // we're not inserting any duplicates, in the other case,
                // we know that we are creating a new row so we can
                // go ahead and insert.
                if (CheckIfRecordsExistInTable(customLookups[i].GetRsetName()))
                {
                    populatedTables.Tables.Add(dt);
                }
                else
                {
                    emptyTables.Tables.Add(dt);
                }
            }

            // Do the same as above, but for Simple Lookups
            // Store the name and OIDFieldName and replace tableName with actual tableName
            foreach (LookupTable lookup in this.lookupManager.GetLookupTables())
            {
                string lookupName = lookup.tableName;

                // Routes are left out because ValidateRoutes fetches them in chunks.
                if (lookupName == "cgRoutes")
                {
                    continue;
                }

                dt = new DataTable(lookup.tableName);
                dt.Columns.Add(lookup.tableName + "OID", GetFieldType("Integer"));
                dt.Columns.Add(lookup.fieldName, GetFieldType("String"));

                // If we find records in the table, we need to make sure
                // we're not inserting any duplicates, in the other case,
                // we know that we are creating a new row so we can
                // go ahead and insert.
                if (CheckIfSimpleLookupRecordsExists(lookupName))
                {
                    populatedTables.Tables.Add(dt);
                }
                else
                {
                    emptyTables.Tables.Add(dt);
                }
            }
        }

        /// <summary>
        /// Used to check if records exist in a database.
        /// </summary>
        /// <param name="table">The table to check.</param>
        /// <returns>True if records are found, otherwise false.</returns>
        protected bool CheckIfRecordsExistInTable(string table)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format("Select COUNT(*) FROM {0}", table);

            using (SqlCeCommand cmdString = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrString = new SafeDataReader(cmdString.ExecuteReader()))
                {
                    if (srdrString.Read())
                    {
                        // COUNT(*) gives one row, and only a count above zero counts as having
                        // records.
                        int numRecords = srdrString.GetInt32(0);
                        if (numRecords > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Used to check if records exist in Simple Lookup Table.
        /// </summary>
        /// <param name="table">The table to check.</param>
        /// <returns>True if records are found, otherwise false.</returns>
        protected bool CheckIfSimpleLookupRecordsExists(string table)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format(
                "Select SimpleLookupOid FROM SimpleLookup WHERE LookupType={0}",
                DatabaseUtilities.FormatStringValue(table));

            using (SqlCeCommand cmdString = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrString = new SafeDataReader(cmdString.ExecuteReader()))
                {
                    if (srdrString.Read())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if a record exists in a simple lookup table.
        /// </summary>
        /// <param name="table">The table to check.</param>
        /// <param name="field">The field to check.</param>
        /// <param name="oid">The oid to check.</param>
        /// <returns>True if found, otherwise false.</returns>
        protected bool CheckIfSimpleLookupRecordExists(string table, string field, int oid)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format(
                "Select ValueText FROM SimpleLookup WHERE LookupType={0} AND ValueOid={1}",
                DatabaseUtilities.FormatStringValue(table), oid);

            using (SqlCeCommand cmdSQL = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrSQL = new SafeDataReader(cmdSQL.ExecuteReader()))
                {
                    if (srdrSQL.Read())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a record into the simple lookup table.
        /// </summary>
        /// <param name="tableName">The table being inserted into.</param>
        /// <param name="oid">The oid of the new record.</param>
        /// <param name="value">The value of the new record.</param>
        protected void InsertSimpleLookupRecord(string tableName, int oid, string value)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format(@"INSERT INTO SimpleLookup (ValueOid, LookupType, ValueText) VALUES ({0}, {1}, {2})",
                oid, DatabaseUtilities.FormatStringValue(tableName), DatabaseUtilities.FormatStringValue(value));

            using (SqlCeCommand cmdInsert = new SqlCeCommand(strSQL, conn))
            {
                cmdInsert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates a simple lookup record with the new value.
        /// </summary>
        /// <param name="tableName">The name of the table to change.</param>
        /// <param name="oid">The oid of the record to change.</param>
        /// <param name="value">The new value.</param>
        protected void UpdateSimpleLookupRecord(string tableName, int oid, string value)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = string.Format(@"UPDATE SimpleLookup SET ValueText={0} WHERE ValueOid={1} AND LookupType={2}",
                        DatabaseUtilities.FormatStringValue(value), oid, DatabaseUtilities.FormatStringValue(tableName));

            using (SqlCeCommand cmdInsert = new SqlCeCommand(strSQL, conn))
            {
                cmdInsert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Update all of the records in a simple lookup table.
        /// </summary>
        /// <param name="label">The name of the table being updated.</param>
        /// <param name="checkIfRecordExists">Whether or not to check for records and update records or just insert records.</param>
        /// <param name="table">The datatable containing the records.</param>
        /// <param name="tableName">The dataset name of the table in the form tableName+OID.</param>
        /// <param name="oidField">The oid field.</param>
        /// <param name="valueField">The value field, same as tableName.</param>
        protected void UpdateSimpleLookupTable(string label, bool checkIfRecordExists, DataTable table, string tableName, string oidField, string valueField)
        {
            CheckIfSyncCancelled();
            if (table.Rows.Count > 0)
            {
                string nowServing = "    Updating " + table.Rows.Count + " " + label + " Entries";
                ChangeAction(nowServing);
                SetCurrentAction(nowServing);
            }
            foreach (DataRow CurRow in table.Rows)
            {
                try
                {
                    // The update happens only when the oid exists. Otherwise the row is inserted,
                    // and null values are skipped in both cases.
                    if (checkIfRecordExists && CheckIfSimpleLookupRecordExists(tableName, oidField, (int)CurRow[oidField]))
                    {
                        if (CurRow[valueField] != null && CurRow[valueField] != DBNull.Value)
                        {
                            UpdateSimpleLookupRecord(tableName, (int)CurRow[oidField], (string)CurRow[valueField]);
                        }
                    }
                    else
                    {
                        if (CurRow[valueField] != null && CurRow[valueField] != DBNull.Value)
                        {
                            InsertSimpleLookupRecord(tableName, (int)CurRow[oidField], (string)CurRow[valueField]);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failed row is recorded and the rest continue.
                    syncResults.Add(new SyncError("", "", "", 0, 
                        "Serious problem updating " + tableName + " Lookups. " +
                        "Please fix this sync error before working with the product." + "\n" + 
                        ex.Message, "Sync Failed", 0, 0, 0));
                }
            }
        }

        /// <summary>
        /// Determines if a table is contained within a complex dataset
        /// </summary>
        /// <param name="dataset">The dataset to check.</param>
        /// <param name="lookupName">The table name to look for.</param>
        /// <returns>True if lookupName is found in the dataset, otherwise false.</returns>
        protected bool IsTableNameInDataSet(DataSet dataset, String lookupName)
        {
            foreach (DataTable curTable in dataset.Tables)
            {
                if (curTable.TableName == lookupName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates all of the simple lookup tables with the information previously stored
        /// in the dataset.
        /// </summary>
        /// <param name="dataset">The dataset containing the information.</param>
        protected void UpdateSimpleLookups(DataSet dataset)
        {
            LookupTable[] lookups = this.lookupManager.GetLookupTables();
            for (int i = 0; i < lookups.Length; i++)
            {
                String tableName = lookups[i].tableName;

                // As we are fetching route data using the web service in chunks, we already have updated route lookups
                if (tableName == "cgRoutes")
                {
                    continue;
                }

                if (!IsTableNameInDataSet(dataset, tableName))
                {
                    continue;
                }

                UpdateSimpleLookupTable(lookups[i].conceptualName,
                    CheckIfSimpleLookupRecordsExists(tableName),
                    dataset.Tables[tableName], tableName,
                    dataset.Tables[tableName].Columns[0].ColumnName,
                    dataset.Tables[tableName].Columns[1].ColumnName);
            }
        }

        /// <summary>
        /// Determines if a record exists in a database given an oid.
        /// </summary>
        /// <param name="table">The name of the table to query.</param>
        /// <param name="field">The name of the OID field to check.</param>
        /// <param name="oid">The oid of the record.</param>
        /// <returns>True if the record is found, otherwise false.</returns>
        protected bool CheckIfRecordExists(string table, string field, int oid)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            string strSQL = "Select {0} FROM {1} WHERE {2}={3}";
            strSQL = string.Format(strSQL, field, table, field, oid);

            using (SqlCeCommand cmdString = new SqlCeCommand(strSQL, conn))
            {
                using (SafeDataReader srdrString = new SafeDataReader(cmdString.ExecuteReader()))
                {
                    if (srdrString.Read())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Used to remove duplicate records for rset lookups after new records are added.
        /// The better fix in the future would be to perform updates on these lookups as
        /// normal.
        /// </summary>
        /// <param name="lookup">The recordset to remove duplicates from.</param>
        protected void RemoveDuplicates(Recordset lookup)
        {
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            if (DatabaseUtilities.DoesTableExist(lookup.GetShareName()))
            {
                // Deletes rows in the rset table whose key also exists in the share table, and
                // only when the share table exists.
                string strSQL = string.Format("DELETE FROM {0} WHERE {1} IN (SELECT {1} FROM {2})",
                                lookup.GetRsetName(), lookup.GetFields()[0].CGFieldUID, lookup.GetShareName());
                using (SqlCeCommand dupSQL = new SqlCeCommand(strSQL, conn))
                {
                    dupSQL.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Updates the rset lookups.  This method updates the lookups without a check to see if the
        /// record already exists in the database.  This means it should be faster than the other method.
        /// </summary>
        protected void UpdateRsetLookups2()
        {
            DataSet ds;
            DataTable dt;
            List<FieldDefinition> fields;

            // For each rset, delete out old records and insert the new ones.
            foreach (Recordset recordset in rsetLookups)
            {
                ds = new DataSet();
                dt = new DataTable(recordset.GetShareName());
                fields = recordset.GetFields();
                foreach (FieldDefinition field in fields)
                {
                    dt.Columns.Add(field.CGFieldUID, GetFieldType(field.MobileType));
                }
                ds.Tables.Add(dt);

                // Delete all of the old records.
                CheckIfSyncCancelled();
                // All rows are deleted before the download, so a failure part way leaves the table
                // partly filled.
                DatabaseUtilities.DeleteAllRecordsInTable(recordset.GetRsetName());

                string getLookupsMsg = string.Format("Getting {0} Lookups", recordset.GetConceptualName());
                ChangeAction(getLookupsMsg);
                string newFilter = string.Empty;

                // Get the records from the server.
                CheckIfSyncCancelled();
                remoteService.Timeout = 3600000;
                int numTables = remoteService.LoadReferenceDataIntoCache(DeviceID.GetDeviceID(), ds, ref newFilter);

                while (numTables > 0)
                {
                    CheckIfSyncCancelled();
                    remoteService.Timeout = 3600000;
                    string[] results = remoteService.GetReferenceDataFromCache(DeviceID.GetDeviceID(), ref numTables);

                    // Populate them into the database
                    int numRecords = results.GetLength(0);
                    string storingMsg = "";
                    if (numTables > 0)
                    {
                        storingMsg = "    Storing " + numRecords + " " + recordset.GetConceptualName() + ", " + numTables + " pending";
                    }
                    else
                    {
                        storingMsg = "    Storing " + numRecords + " " + recordset.GetConceptualName();
                    }
                    ChangeAction(storingMsg);
                    SetCurrentAction(storingMsg);
                    PersistStringArray(recordset, results);
                }

                // Sigh - even though we are re-downloading the lookups, instead of updating them, we
                // are still getting back duplicate records.  We are not sure why dups get returned,
                // but eventually the plan is to update these instead of insert so removal of dups
                // will no longer be required.
                RemoveDuplicates(recordset);
            }
        }

        /// <summary>
        /// Persists string array to the mobile database using insertion.
        /// </summary>
        /// <param name="recordset">Tells the method where to insert the record in the database and what fields should have values.</param>
        /// <param name="results">An array of results that should be inserted into the recordset.</param>
        protected void PersistStringArray(Recordset recordset, string[] results)
        {
            byte[] b = { 28 };
            string delim = System.Text.Encoding.ASCII.GetString(b, 0, 1);

            List<FieldDefinition> fields = recordset.GetFields();

            // The "0 = 1" condition returns no rows, only the column layout. This opens an empty
            // updatable result set that is used purely for inserts, and its column order matches
            // GetFields().
            string strSQL = "Select " + recordset.GetSqlFieldList() + " From " + recordset.GetRsetName() + " where (0 = 1)";
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmdRows = new SqlCeCommand(strSQL, conn))
            {
                using (SqlCeResultSet rset = cmdRows.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    foreach (string result in results)
                    {
                        try
                        {
                            SqlCeUpdatableRecord insertRow = rset.CreateRecord();
                            int index = -1;
                            int nextIndex = -1;
                            string field = "";

                            // Each field is read as the text that ends at the next delimiter. A
                            // field with no delimiter after it is never read and stays null. For
                            // example, "12<d>Main<d><d>" gives field 0 = "12", field 1 = "Main"
                            // and field 2 = null, because there is nothing between the last two
                            // delimiters.
                            for (int i = 0; i < fields.Count; i++)
                            {
                                nextIndex = result.IndexOf(delim, index + 1);

                                if (nextIndex != -1)
                                {
                                    if (nextIndex > index + 1)
                                    {
                                        field = result.Substring(index + 1, nextIndex - (index + 1));
                                    }
                                    else
                                    {
                                        field = "";
                                    }

                                    // If field isn't blank at this point, we know that we have a valid
                                    // value to insert into the insert row.  Otherwise, it should be left
                                    // empty (null value).
                                    if (!string.IsNullOrEmpty(field))
                                    {
                                        //use new type method for property value
										switch (fields[i].MobileType)
                                        {
                                            case "String":
                                            case "Memo":
                                                insertRow.SetString(i, field);
                                                break;
                                            case "Integer":
                                                insertRow.SetInt32(i, Convert.ToInt32(field));
                                                break;
                                            case "Double":
                                                insertRow.SetDouble(i, Convert.ToDouble(field, CultureInfo.InvariantCulture));
                                                break;
                                        }
                                    }
                                    // The scan moves forward only after a delimiter is found. Once
                                    // the delimiters run out, the remaining fields are left null.
                                    index = nextIndex;
                                }
                            }

                            try
                            {
                                rset.Insert(insertRow);
                            }
                            catch (Exception excpPrimKeyVio)
                            {
                                // A duplicate-key insert is ignored, so the row already stored
                                // wins. Any other insert error is rethrown and ends up in
                                // syncResults. The loop then goes on with the next result.
                                if (excpPrimKeyVio.ToString().IndexOf("A duplicate value cannot be inserted into a unique index.") <= -1)
                                {
                                    throw excpPrimKeyVio;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            syncResults.Add(new SyncError("", "", "", 0,
                                "Serious problem updating " + recordset.GetConceptualName() + " Lookups. " +
                                "Please fix this sync error before working with the product." + "\n" +
                                ex.Message, "Sync Failed", 0, 0, 0));
                        }
                    }
                }
            }
        }

        protected void DeleteSimpleLookupsByOIDs(List<int> oids, string lookupName)
        {
            while (oids.Count > 0)
            {
                StringBuilder delStr = new StringBuilder();
                string separator = "";
                int numOids = oids.Count;
                if (numOids > 100)
                {
                    numOids = 100;
                }

                for (int i = 0; i < numOids; i++)
                {
                    delStr.Append(separator);
                    delStr.Append(oids[i].ToString());
                    separator = ",";
                }
                oids.RemoveRange(0, numOids);

                SqlCeConnection conn = DbaseConnManager.GetConnection();
                string strSQL = string.Format("DELETE SIMPLELOOKUP WHERE VALUEOID IN ({0}) AND LookupType={1}",
                    delStr, DatabaseUtilities.FormatStringValue(lookupName));
                using (SqlCeCommand cmdDelete = new SqlCeCommand(strSQL, conn))
                {
                    cmdDelete.ExecuteNonQuery();
                }
            }
        }

        protected void PersistStringArrayToSimpleLookupTable(string lookupName, string[] results, bool deleteExisting)
        {
            byte[] b = { 28 };
            string delim = System.Text.Encoding.ASCII.GetString(b, 0, 1);

            // When existing data is being refreshed, the rows for these oids are deleted first, so
            // the insert below acts as an update instead of hitting the duplicate-key skip.
            if (deleteExisting)
            {
                List<int> oidlist = new List<int>();
                foreach (string result in results)
                {
                    oidlist.Add(Convert.ToInt32(result.Substring(0, result.IndexOf(delim))));
                }
                DeleteSimpleLookupsByOIDs(oidlist, lookupName);
            }

            string strSQL = "Select ValueOid, LookupType, ValueText From SIMPLELOOKUP where (0 = 1)";

            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmdRows = new SqlCeCommand(strSQL, conn))
            {
                using (SqlCeResultSet rset = cmdRows.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    int index = 0;
                    foreach (string result in results)
                    {
                        try
                        {
                            SqlCeUpdatableRecord insertRow = rset.CreateRecord();

                            // Each result holds the oid before the first delimiter and the text
                            // after it.
                            index = result.IndexOf(delim);
                            insertRow.SetInt32(0, Convert.ToInt32(result.Substring(0, index)));
                            insertRow.SetString(1, lookupName);
                            // The length drops the last character of the string as well as
                            // everything up to the delimiter. For "7<d>Oak<d>", index is 1, so
                            // this takes Substring(2, 6 - 3) = "Oak".
                            insertRow.SetString(2, result.Substring(index + 1, result.Length - (index + 2)));
                            try
                            {
                                rset.Insert(insertRow); 
                            }
                            catch (Exception excpPrimKeyVio)
                            {
                                if (excpPrimKeyVio.ToString().IndexOf("A duplicate value cannot be inserted into a unique index.") <= -1)
                                {
                                    throw excpPrimKeyVio;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            syncResults.Add(new SyncError("", "", "", 0, 
                                "Serious problem updating " + lookupName + ". " +
                                "Please fix this sync error before working with the product." + "\n" +
                                ex.Message, "Sync Failed", 0, 0, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the custom lookups recordset by using a direct insert.  This differs from the other method
        /// which checked to see if the record existed before doing either an update or insert.  This method
        /// assumes there didn't exist any records so it inserts.
        /// </summary>
        /// <param name="recordset">The recordset being processed.</param>
        /// <param name="showProgress">Whether or not to show progress.</param>
        /// <param name="table">The data table containing the records to insert.</param>
        protected void UpdateCustomLookups2(Recordset recordset, DataTable table, bool showProgress)
        {
            if (showProgress && table.Rows.Count > 0)
            {
                string nowServing = "    Updating " + table.Rows.Count + " " + recordset.GetConceptualName() + " Entries";
                ChangeAction(nowServing);
                SetCurrentAction(nowServing);
            }

            List<FieldDefinition> fields = recordset.GetFields();

            string strSQL = "Select " + recordset.GetSqlFieldList() + " From " + recordset.GetRsetName() + " where (0 = 1)";
            SqlCeConnection conn = DbaseConnManager.GetConnection();
            using (SqlCeCommand cmdRows = new SqlCeCommand(strSQL, conn))
            {
                using (SqlCeResultSet rset = cmdRows.ExecuteResultSet(ResultSetOptions.Updatable))
                {

                    foreach (DataRow CurRow in table.Rows)
                    {
                        try
                        {
                            SqlCeUpdatableRecord insertRow = rset.CreateRecord();

                            for (int i = 0; i < fields.Count; i++)
                            {
                                if (CurRow[fields[i].CGFieldUID] != DBNull.Value)
                                {
									switch (fields[i].MobileType)
                                    {
                                        case "String":
                                        case "Memo":
                                            insertRow.SetString(i, (string)CurRow[fields[i].CGFieldUID]);
                                            break;
                                        case "Integer":
                                            insertRow.SetInt32(i, (int)CurRow[fields[i].CGFieldUID]);
                                            break;
                                        case "Double":
                                            insertRow.SetDouble(i, (double)CurRow[fields[i].CGFieldUID]);
                                            break;
                                    }
                                }
                            }

                            try
                            {
                                rset.Insert(insertRow); 
                            }
                            catch (Exception excpPrimKeyVio)
                            {
                                if (excpPrimKeyVio.ToString().IndexOf("A duplicate value cannot be inserted into a unique index.") <= -1)
                                {
                                    throw excpPrimKeyVio;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            syncResults.Add(new SyncError("", "", "", 0, 
                                "Serious problem updating " + recordset.GetConceptualName() + " Lookups. " +
                                "Please fix this sync error before working with the product." + "\n" +
                                ex.Message, "Sync Failed", 0, 0, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the custom lookups recordset.  The references bool can be passed if you want to specify whether
        /// or not a record exists.  This will cause the method to update an existing record, which will be faster
        /// than doing the check here.
        /// </summary>
        /// <param name="recordset">The recordset being processed.</param>
        /// <param name="checkIfRecordExists">Whether or not to check to see if the record exists in the database.</param>
        /// <param name="table">The data table containing the records.</param>
        /// <param name="showProgress">Whether or not to show progress.</param>
        protected void UpdateCustomLookups(Recordset recordset, bool checkIfRecordExists, DataTable table, bool showProgress)
        {
            if (showProgress && table.Rows.Count > 0)
            {
                string nowServing = "    Updating " + table.Rows.Count + " " + recordset.GetConceptualName() + " Entries";
                ChangeAction(nowServing);
                SetCurrentAction(nowServing);
            }
            foreach (DataRow curRow in table.Rows)
            {   
                try
                {
                    // Existing rows are updated by their first field, and others are inserted.
                    if (checkIfRecordExists &&
                        CheckIfRecordExists(recordset.GetRsetName(), recordset.GetFields()[0].CGFieldUID, (int)curRow[recordset.GetFields()[0].CGFieldUID]))
                    {
                        UpdateDBRecord(recordset, curRow);
                    }
                    else
                    {
                        InsertDBRecord(recordset, curRow);
                    }
                }
                catch (System.Exception ex)
                {
                    syncResults.Add(new SyncError("", "", "", 0, 
                        "Serious problem updating " + recordset.GetConceptualName() + " Lookups. " +
                        "Please fix this sync error before working with the product." + "\n" +
                        ex.Message, "Sync Failed", 0, 0, 0));
                }
            }
        }

        protected void UpdateRatesRsets(DataSet dataset)
        {
            for (int i = 0; i < ratesRsets.Count; i++)
            {
                CheckIfSyncCancelled();
                // Rates are replaced wholesale on each sync.
                DatabaseUtilities.DeleteAllRecordsInTable(ratesRsets[i].GetRsetName());
                UpdateCustomLookups2(ratesRsets[i], dataset.Tables[ratesRsets[i].GetRsetName()], true);
            }
        }

        /// <summary>
        /// Update all of the Lookup Tables.
        /// </summary>
        public void GetReferenceData()
        {
            CheckIfSyncCancelled();
            string nowServing = "Checking Reference Data";
            ChangeAction(nowServing);
            CheckIfSyncCancelled();

            DataSet emptyTables = new DataSet(), populatedTables = new DataSet();
            CreateReferenceDataDataSet(emptyTables, populatedTables);
            
            string lastSyncDate = Settings.GetSetting("LastSync");
            string newLastSync = "";

            if (populatedTables.Tables.Count > 0)
            {
                string tableDateStamp = lastSyncDate;
                // Populated tables ask for changes since the last sync. The date the server
                // returns is preferred for the new LastSync.
                ProcessReferenceData(populatedTables, ref tableDateStamp);
                newLastSync = tableDateStamp;
            }

            if (emptyTables.Tables.Count > 0)
            {
                string tableDateStamp = "";
                ProcessReferenceData(emptyTables, ref tableDateStamp);
                // The empty tables' date is used only when no populated table returned one.
                newLastSync = newLastSync.Length == 0 ? tableDateStamp : newLastSync;
            }

            Settings.SetSetting("LastSync", newLastSync);
        }

        public void ProcessReferenceData(DataSet dataset, ref string lastSyncDate)
        {
            CheckIfSyncCancelled();
            remoteService.Timeout = 3600000;
            // The dataset that is returned replaces the request, and only its tables are applied.
            dataset = remoteService.GetReferenceData(DeviceID.GetDeviceID(), dataset, ref lastSyncDate);
            CheckIfSyncCancelled();

            for (int i = 0; i < customLookups.Count; i++)
            {
                if (IsTableNameInDataSet(dataset, customLookups[i].GetRsetName()))
                {
					CheckIfSyncCancelled();
                    bool haveRecords = CheckIfRecordsExistInTable(customLookups[i].GetRsetName());

                    // Tables that already have rows are upserted row by row. Empty ones take the
                    // faster direct insert.
                    if (haveRecords)
                    {
                        UpdateCustomLookups(customLookups[i], true,
                            dataset.Tables[customLookups[i].GetRsetName()], true);
                    }
                    else
                    {
                        UpdateCustomLookups2(customLookups[i],
                            dataset.Tables[customLookups[i].GetRsetName()], true);
                    }
                }
            }

            UpdateSimpleLookups(dataset);
        }

        protected void GetRatesData()
        {
            if (ratesRsets.Count == 0)
            {
                return;
            }
            string nowServing = "Checking Rates Data";
            ChangeAction(nowServing);

            DataSet ds = CreateRatesDataSet();
            CheckIfSyncCancelled();
            remoteService.Timeout = 3600000;
            ds = remoteService.GetRatesData(DeviceID.GetDeviceID(), ds);

            UpdateRatesRsets(ds);
        }

        /// <summary>
        /// Delete old attachments before a sync so we don't get old reports,
        /// but allow the directory names to remain.
        /// </summary>
        public static void CleanupAttachmentsDirectory()
        {
            if (!Directory.Exists(DirectoryService.AttachmentsDir))
            {
                return;
            }

            string[] dirs = Directory.GetDirectories(DirectoryService.AttachmentsDir);
            foreach (string curDir in dirs)
            {
                DeleteAllFilesInDirectory(curDir, "*.*");
            }
        }

        /// <summary>
        /// Deletes all files in a directory.
        /// </summary>
        /// <param name="dirName">The directory to remove all files from.</param>
        public static void DeleteAllFilesInDirectory(string dirName, string filter)
        {
            if (!Directory.Exists(dirName))
            {
                return;
            }

            string[] files = Directory.GetFiles(dirName, filter);

            foreach (string curFile in files)
            {
                File.Delete(curFile);
            }
        }

        /// <summary>
        /// Copies all of the files with filter in the source dir to the destination dir
        /// </summary>
        /// <param name="srcDir">The source directory.</param>
        /// <param name="filter">The file type (e.g. *.info) to search for.</param>
        /// <param name="destDir">The destination directory.</param>
        public static void CopyToNewDirectory(string srcDir, string filter, string destDir)
        {
            if (!Directory.Exists(srcDir))
            {
                return;
            }

            string[] files = Directory.GetFiles(srcDir, filter);
            string newFile;

            foreach (string file in files)
            {
                newFile = destDir + Path.GetFileName(file);
                File.Copy(file, newFile);
            }
        }
    }
}
