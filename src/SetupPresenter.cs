/*
 * Runs the Tools setup screen. The constructor fills the view from stored settings and directory
 * defaults, remembers the starting server, attachment and basemap paths, and wires the view's four
 * buttons. Clean and Clear wipe device tables and the attachments directory after a yes/no prompt
 * and raise a flag. Close checks the time range and both directories, may offer a database reset
 * when the server or attachment path changed, then navigates and writes the settings. Once either
 * flag is set, Close and Cancel reset the screen stack instead of going back one screen.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    public class SetupPresenter : PresenterBase, IPresenter
	{
		private ISetupView view;
        private IServiceMgr serviceMgr;
        /// <summary>
        /// Set to true once a Clean or Clear has run and never cleared here; it chooses between
        /// ResetScreenStack and Back when the screen closes.
        /// </summary>
        private bool cleanPressed = false;
        /// <summary>
        /// Besides choosing the navigation, this also suppresses the reset prompts in
        /// CloseBtnPressed once any clear has already happened.
        /// </summary>
        private bool resetPressed = false;
        /// <summary>
        /// The values shown when the screen opened; CloseBtnPressed compares the edited fields with
        /// them to detect changes.
        /// </summary>
        private string lastMobileServer;
        private string lastAttachPath;
        private string lastBasemapPath;
        // Folder paths end in the platform's separator, as DirectoryService gives them.
        private static readonly string Sep = Path.DirectorySeparatorChar.ToString();

        public SetupPresenter(ISetupView view, string uri, IServiceMgr serviceMgr) : base(uri)
		{
			this.view = view;
            this.serviceMgr = serviceMgr;
            this.screen = "Tools";

            view.MobileServer = Settings.GetSetting("MobileServer");
            view.AttachmentSavePath = DirectoryService.AttachmentsDir;
            view.BaseMapDirPath = DirectoryService.BaseMapDir;
            view.SyncFormsOnly = Settings.GetBoolSetting("SyncFormsOnly");
            view.TimeCtrlInterval = Settings.GetIntegerSetting("TimeCtrlInterval", 2);
            view.TimeCtrlStart = Settings.GetIntegerSetting("TimeCtrlStart");
            view.TimeCtrlEnd = Settings.GetIntegerSetting("TimeCtrlEnd");

            lastMobileServer = view.MobileServer;
            lastAttachPath = view.AttachmentSavePath;
            lastBasemapPath = view.BaseMapDirPath;

            // Nothing else in the presenter reacts to the view; all work starts from these four
            // button events.
            view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
            view.CleanBtnPressed += new ButtonClickedEventHandler(CleanBtnPressed);
            view.ClearBtnPressed += new ButtonClickedEventHandler(ClearBtnPressed);
            view.CancelBtnPressed += new ButtonClickedEventHandler(CancelBtnPressed);
        }
         
        private void CleanBtnPressed()
        {
            if (serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("This operation wil remove editable tables from the device. Are you sure you want to continue?"))
            {
                Cursor.Current = Cursors.WaitCursor;

                ResetDeviceDatabaseService.CleanDatabase();
                SyncService.CleanupAttachmentsDirectory();

                Cursor.Current = Cursors.Default;

                // The flag is set only when the user confirms; answering no leaves the database
                // and the flag untouched.
                cleanPressed = true;
            }
        }

        private void ClearBtnPressed()
        {
            if (serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("This operation clears all of the tables on the device. Are you sure you want to continue?"))
            {
                Cursor.Current = Cursors.WaitCursor;

                ResetDeviceDatabaseService.ClearDatabase();
                SyncService.CleanupAttachmentsDirectory();

                Cursor.Current = Cursors.Default;

                resetPressed = true;
            }
        }

		private void CloseBtnPressed()
		{
            // Start and end both zero pass without a check; otherwise start must be strictly below
            // end, so start 0 and end 5 pass while start 5 and end 0, or 8 and 8, are rejected.
            if (view.TimeCtrlStart != 0 || view.TimeCtrlEnd != 0)
            {
                if (view.TimeCtrlStart >= view.TimeCtrlEnd)
                {
                    serviceMgr.GetService<IMessageService>().DisplayMessage("Invalid Time Ctrl Start End Range", MessageType.Error);
                    return;
                }
            }

            if (view.AttachmentSavePath.Length > 0)
            {
                // The trailing separator is added before the default-path comparison and the later
                // compare with DirectoryService.AttachmentsDir, so "\Temp" and "\Temp\" count as
                // one path.
                if (!view.AttachmentSavePath.EndsWith(Sep))
                    view.AttachmentSavePath = view.AttachmentSavePath + Sep;

                // Only the default attachments folder is created automatically; any other path
                // must already exist, and a failed creation is caught so the Exists check below
                // reports it.
                if (view.AttachmentSavePath == DirectoryService.QuateRioDir + "Attachments" + Sep && !System.IO.Directory.Exists(view.AttachmentSavePath))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(view.AttachmentSavePath);
                    }
                    catch (Exception)
                    {
                        // can't have a default, and user didn't change it, let's try to create it now.  Exceptions are known to happen at this point.  Just try to keep going.
                    }
                }

                if (!System.IO.Directory.Exists(view.AttachmentSavePath))
                {
                    serviceMgr.GetService<IMessageService>().DisplayMessage("Device Attachment Directory does not exist.", MessageType.Error);
                    return;
                } 
            }
            else
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage("Device Attachment Directory Field should not be empty.", MessageType.Error);
                // An empty field puts the default path back into the view and keeps the screen
                // open.
                view.AttachmentSavePath = DirectoryService.QuateRioDir + "Attachments" + Sep;
                return;
            }


            // ValidateBaseMapDir may also rewrite the basemap field, for example by appending a
            // separator.
            if (!ValidateBaseMapDir())
            {
                return;
            }

            // The prompt appears only when the server text differs and no clear has run during
            // this visit; a confirmed clear here sets resetPressed, which skips the attachment
            // prompt below.
            if (view.MobileServer.CompareTo(lastMobileServer) != 0 
                && !resetPressed 
                && serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("Changing mobile servers usually requires clearing all of the tables on the device. Would you like to reset the device database?"))
            {
                Cursor.Current = Cursors.WaitCursor;

                ResetDeviceDatabaseService.ClearDatabase();
                resetPressed = true;

                Cursor.Current = Cursors.Default;
            }

            if (view.AttachmentSavePath.CompareTo(lastAttachPath) != 0 
                && !resetPressed 
                && serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("Changing the attachments directory usually requires clearing all of the tables on the device. Would you like to reset the device database?"))
            {
                Cursor.Current = Cursors.WaitCursor;

                ResetDeviceDatabaseService.ClearDatabase();
                resetPressed = true;

                Cursor.Current = Cursors.Default;
            }

            // The server is stored before navigation, while the remaining settings are written
            // only after it.
            Settings.SetSetting("MobileServer", view.MobileServer);

            if (cleanPressed || resetPressed)
            {
                serviceMgr.GetService<INavigationService>().ResetScreenStack();
            }
            else
            {
                serviceMgr.GetService<INavigationService>().Back();
            }

            // DirectoryService.AttachmentsDir still holds the old location here, since
            // AttachmentsPath is saved only further down.
            if (view.AttachmentSavePath != DirectoryService.AttachmentsDir)
            {
                SyncService.CleanupAttachmentsDirectory();
            }

            // This exact comparison counts a change of letter case, unlike the case-insensitive
            // check in ValidateBaseMapDir. Map layers are unloaded before the folder is moved, and
            // sync-complete is raised only after the new path is stored.
            if (view.BaseMapDirPath != lastBasemapPath)
            {
                Cursor.Current = Cursors.WaitCursor;

                MobileApp.GetServiceMgr().GetService<IDataService>().RaiseUnloadMapLayers();
                SyncService.MoveBaseMapDir(DirectoryService.BaseMapDir, view.BaseMapDirPath);
                Settings.SetSetting("BaseMapPath", view.BaseMapDirPath);
                MobileApp.GetServiceMgr().GetService<IDataService>().RaiseSyncComplete();

                Cursor.Current = Cursors.Default;
            }

            Settings.SetSetting("AttachmentsPath", view.AttachmentSavePath);
            Settings.SetSetting("TimeCtrlInterval", view.TimeCtrlInterval.ToString());
            Settings.SetSetting("TimeCtrlStart", view.TimeCtrlStart.ToString());
            Settings.SetSetting("TimeCtrlEnd", view.TimeCtrlEnd.ToString());
            Settings.SetBoolSetting("SyncFormsOnly", view.SyncFormsOnly);
        }

        /// <summary>
        /// Validate the setting of the basemap dir on the Setup screen.  There are special cases around 
        /// creating new / default direcotries, getting user permission to overwrite, write errors, etc.
        /// </summary>
        /// <returns>True if validation was successful, false otherwise.</returns>
        private bool ValidateBaseMapDir()
        {
            // An empty field restores the default basemap path in the view and fails validation.
            if (view.BaseMapDirPath.Length <= 0)
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage("Device basemap directory field cannot be empty.", MessageType.Error);
                view.BaseMapDirPath = DirectoryService.QuateRioDir + "Basemap" + Sep;
                return false;
            }

            if (!view.BaseMapDirPath.EndsWith(Sep))
            {
                view.BaseMapDirPath = view.BaseMapDirPath + Sep;
            }

            // As with attachments, only the default basemap folder is created automatically;
            // errors from CreateDirectory are not caught here.
            if (view.BaseMapDirPath == DirectoryService.QuateRioDir + "Basemap" + Sep && !System.IO.Directory.Exists(view.BaseMapDirPath))
            {
                System.IO.Directory.CreateDirectory(view.BaseMapDirPath);
            }

            if (!System.IO.Directory.Exists(view.BaseMapDirPath))
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage("Device basemap directory does not exist.", MessageType.Error);
                return false;
            }

            // Base map directory hasn't changed
            if (string.Compare(view.BaseMapDirPath, lastBasemapPath, true) == 0)
            {
                return true;
            }

            // Counting *.navmap files decides the outcome: none passes silently, exactly one needs
            // the user's confirmation, and two or more always fail.
            string[] existingBaseMapFile = Directory.GetFiles(view.BaseMapDirPath, "*.navmap");

            if (existingBaseMapFile.Length == 1)
            {
                if (!serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("The selected basemap directory already contains a basemap.  Do you wish to use this basemap?"))
                {
                    return false;
                }
            }
            else if (existingBaseMapFile.Length > 1)
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage("The basemap directory contains multiple basemaps.  Please pick an empty directory or a directory that contains only one basemap.", MessageType.Error);
                return false;
            }

            return true;
        }

        private void CancelBtnPressed()
        {
            // Cancel writes no settings, but a Clean or Clear run earlier stays applied, so the
            // stack is reset in that case as well.
            if (cleanPressed || resetPressed)
            {
                serviceMgr.GetService<INavigationService>().ResetScreenStack();
            }
            else
            {
                serviceMgr.GetService<INavigationService>().Back();
            }
        }
    }
}
