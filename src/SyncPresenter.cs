using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using Microsoft.WindowsMobile.Status;			

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Drives the sync screen: a worker thread runs the sync while the UI thread shows progress
	/// when the view asks for a refresh.
	/// </summary>
	public class SyncPresenter : PresenterBase, IPresenter
	{
        private ISyncView view;
		private IServiceMgr serviceMgr;
        private Thread newThread;
        
        private bool autorestart = false;

        private SyncProgress syncProgress;

        private SyncService syncService;

        private DateTime loadTime;
        private DateTime syncStartTime;
        private DateTime syncEndTime;          
        
        private bool syncFormsOnly;

        private bool syncDone;
        private bool continueWaiting = true;
        
        private string status = "", action = "";
        private ArrayList syncActions = new ArrayList();
        private Object lockThis = new Object();
        /// <summary>
        /// These stay empty until sync starts and ends; TimerUpdate uses them as flags to decide
        /// what to show.
        /// </summary>
        private string waitTime = "", syncTime = "";

		public SyncPresenter(ISyncView view, string uri, IServiceMgr serviceMgr) : base(uri)
		{
			this.view = view;
			this.serviceMgr = serviceMgr;
            screen = "Mobile/Sync";
            
            view.TimerUpdate += new TimerUpdateHandler(TimerUpdate);
            view.UpdateScreenRequested += new UpdateScreenHandler(UpdateScreenRequested);
            view.CancelBtnPressed += new ButtonClickedEventHandler(CancelBtnPressed);

            syncProgress = SyncProgress.Waiting;            
            continueWaiting = true;            
            
            loadTime = System.DateTime.Now;
            
            // Map layers are unloaded before the worker starts, likely so the sync can change the
            // data underneath them.
            MobileApp.GetServiceMgr().GetService<IDataService>().RaiseUnloadMapLayers();

            ThreadStart tStart = new ThreadStart(WorkerThread);
            newThread = new Thread(tStart);
            newThread.Start();
		}

        
        /// <summary>
        /// Shows elapsed time only while sync is running; once syncTime is set, the timer is
        /// stopped.
        /// </summary>
        private void TimerUpdate()
        {
            if (waitTime.Length == 0)
            {
                return;
            }

            if (syncTime.Length == 0)
            {
                TimeSpan ts = DateTime.Now.Subtract(syncStartTime);
                view.SyncTime = ts.ToString();
            }
            else
            {
                view.KillTimer();
            }
        }
       
        /// <summary>
        /// Runs on the UI side; actions queued by the worker are moved into the view under the lock
        /// so none are lost or shown twice.
        /// </summary>
        private void UpdateScreenRequested()
        {
            view.Status = status;
            view.Action = action;
            lock (syncActions)
            {
                foreach (object o in syncActions)
                {
                    view.AddAction((string)o);
                }
                syncActions.Clear();
            }
            
            if (syncDone)
            {
                view.KillTimer();

                // The sync might have been canceled in the time it took to update the screen.
                if (syncService != null) //the sync might have been canceled in the time it took to update the screen.
                {
                    if (this.syncService.DidErrorsOccur())
                    {
                        serviceMgr.GetService<IDataService>().RaiseSyncComplete();
                        serviceMgr.GetService<INavigationService>().ResetScreenStack();
                        serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SyncResults?");
                    }
                    else
                    {
                        // Reaching the done state while still Waiting means the user cancelled
                        // before the server accepted the sync.
                        if (syncProgress == SyncProgress.Waiting)
                        {
                            MessageBox.Show("Sync cancelled while waiting for other users.", "Quaterio");
                            serviceMgr.GetService<IDataService>().RaiseSyncComplete();
                            serviceMgr.GetService<INavigationService>().ResetScreenStack();
                        }
                        else if (syncProgress == SyncProgress.RestartRequired)
                        {
                            MessageBox.Show("Product updates were downloaded that require Quaterio mobile to restart.");
                            // Lets CanNavigateForward allow the exit navigation that would
                            // otherwise be blocked during sync.
                            autorestart = true;
                            serviceMgr.GetService<IProductsService>().Exit();
                        }
                        else
                        {                            
                            MessageBox.Show("Sync completed successfully", "Quaterio");
                            serviceMgr.GetService<IDataService>().RaiseSyncComplete();                           
                            serviceMgr.GetService<INavigationService>().ResetScreenStack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from the worker thread; the list is locked because the UI thread drains it in
        /// UpdateScreenRequested.
        /// </summary>
        private void UpdateAction(string newAction)
        {
            lock (syncActions)
            {
                syncActions.Add(newAction);
            }
            view.UpdateView();
        }
        
        /// <summary>
        /// Turns known transport and server messages into user-friendly text; anything unmatched is
        /// returned as is.
        /// </summary>
        private string ImproveErrorMessage(string errorMsg)
        {
                        
            if (errorMsg.IndexOf("CONNECTION ERROR") > -1)
            {
                return "Unable to connect to the mobile server.  Usually this means you don't have an active network connection.  You may want to test your network connection with a web browser.  The mobile server could be down.\n\nDetails:\n\n" + errorMsg;
            }

            if (errorMsg.IndexOf("has not been setup in") > -1)
            { 
                return "The device named '" + DeviceID.GetDeviceID().ToString() + "' has not been setup in Quaterio Administrator.";
            }
                                                   
            if (
                (errorMsg.IndexOf("Unable to read data from the transport connection") > -1) ||
                (errorMsg.IndexOf("Invalid Sync Flow") > -1) ||
                (errorMsg.IndexOf("An operation was attempted on something that is not a socket") > -1) ||
                (errorMsg.IndexOf("A socket operation was attempted on") > -1)
                )
            {
                return "Lost connection with mobile server.";
            }

            if (errorMsg.IndexOf("An existing connection was forcibly closed") > -1)
            {
                return "Lost connection with mobile server. The mobile server appears to have been restarted.";
            }
            
            if (errorMsg.IndexOf("Client found response content type of 'text/html; charset=utf-8', but expected 'text/xml'.") > -1)
            {
                return "Connection to server timed out.  You may have encountered a script error.";
            }
            if (errorMsg.IndexOf("The following filter expression is not valid") > -1)
            {
                if (errorMsg.IndexOf("Problem getting supports.") > -1)
                {
                    return "The support filter is invalid.";                                
                }
                else
                {
                    return "The filter is invalid.";
                }
            }
                                    
            if (errorMsg.IndexOf("Sync Cancelled") > -1)
            {
                return "Sync canceled by user.";
            }

            return errorMsg;
        }
        
                        
        /// <summary>
        /// Sync order: wait for the server lock, upload, set device, fetch module updates, then
        /// download. The cleanup after the try always runs, even on error.
        /// </summary>
        private void WorkerThread()
        {
            syncService = new SyncService(serviceMgr.GetService<ISimpleLookupManager>(), serviceMgr.GetService<IProductsService>(), serviceMgr.GetService<ICoordinateTransformService>());
            syncFormsOnly = Settings.GetBoolSetting("SyncFormsOnly");
            syncService.SyncFormsOnly = syncFormsOnly;
            
            syncService.UpdateAction += new UpdateActionHandler(UpdateAction);

            loadTime = System.DateTime.Now;
            
            string otherUser = "";
            string otherAction = "";
            bool started = false;

            status = "Connecting to mobile server...";
            action = "";

            view.UpdateView();

            try
            {
                do
                {
                    // StartSync returns false while another user holds the server, and fills in
                    // who and what they are doing.
                    if (syncService.StartSync(ref otherUser, ref otherAction) == false)
                    {
                        status = "Waiting for " + otherUser;
                        action = otherAction;

                        view.UpdateView();
                        // Polls every 5 seconds until the sync is accepted or Cancel clears
                        // continueWaiting.
                        Thread.Sleep(5000);
                    }
                    else
                    {
                        started = true;
                        break;
                    }
                } while (continueWaiting);

                if (continueWaiting == false)
                {
                    // Cancelled while waiting: nothing has been synced, so no results are saved;
                    // a StartSync that succeeded as Cancel was pressed has taken the server, so
                    // that sync is ended.
                    if (started)
                    {
                        syncService.EndSync();
                    }
                    syncDone = true;

                    view.UpdateView();
                    
                    return;
                }

                
                syncProgress = SyncProgress.GettingFieldSettings;

                syncStartTime = System.DateTime.Now;
                
                TimeSpan tsLoadToSyncStart = syncStartTime.Subtract(loadTime);
                waitTime = tsLoadToSyncStart.ToString();

                status = "Syncing";
                action = "";

                UpdateAction("Starting...");

                // Forms-only sync skips uploading local changes and sends only the module request.
                if (!syncFormsOnly)
                {
                    syncProgress = SyncProgress.Uploading;

                    syncService.Upload();
                    
                    syncService.SetDevice();
                }


                if (syncService.DidErrorsOccur() == false)
                {
                    syncProgress = SyncProgress.DownloadingForms;

                    try
                    {
                        // warning: this can update the mobile software.  
                        // it can also may cause program to terminate.
                        if (syncService.GetModulesUpdates())
                        {
                            syncProgress = SyncProgress.RestartRequired;
                        }
                    }
                    catch (Exception e)
                    {                                                
                        //clean off pending files. they might be corrupted
                        try 
                        {
                            // Removes pending files after a failed module download so a partial
                            // update is not taken for a valid one.
                            if (System.IO.Directory.Exists((DirectoryService.PendingDir)))
                            {
                                string[] files = System.IO.Directory.GetFiles(DirectoryService.PendingDir);
                                foreach (string file in files) { System.IO.File.Delete(file); }
                            }
                        }
                        catch (Exception) { }                                                                       

                        // Rethrowing this way resets the stack trace; the outer handlers still
                        // record the message.
                        throw (e);
                    }
                }


                // After a module update that needs a restart, data download is skipped, so the app
                // restarts before any new data arrives.
                if (syncProgress != SyncProgress.RestartRequired)
                {
                    if (!syncFormsOnly)
                    {
                        syncService.GetCoordinateTransformationSettings();
                            
                        syncService.Download();
                    }

                    syncProgress = SyncProgress.Complete;
                }

                
                syncEndTime = System.DateTime.Now;

                TimeSpan tsSyncTime = syncEndTime.Subtract(syncStartTime);
                syncTime = tsSyncTime.ToString();

                status = "Sync Complete";

                if (syncService.DidErrorsOccur())
                {
                    UpdateAction("Sync finished with errors");
                }
                else
                {
                    UpdateAction("Sync Complete");
                }
            }
            catch (System.Net.WebException webEx)
            {
                syncService.AddError(WebException.Parse(webEx));
            }
            catch (InvalidOperationException)
            {
                syncService.AddError("Unable to connect to the mobile server.");
            }            
            catch (Exception e)
            {
                string errorMessage = this.ImproveErrorMessage(e.Message);
                                                
                syncService.AddError(errorMessage);
            }

            // Runs on success and on caught errors alike, so the server lock is released and
            // errors are saved before the screen shows results.
            syncService.EndSync();
            syncService.SaveSyncResults();
            // Product lists, carryover entries and recent items are cleared after every sync so
            // they are rebuilt from the new data.
            serviceMgr.GetService<IProductsService>().ClearLists();
            serviceMgr.GetService<ICarryoverService>().ResetEntries();
            ResetDeviceDatabaseService.ResetMRULists();                

            syncDone = true;

            view.UpdateView();
            newThread = null;
        }

        
        /// <summary>
        /// Guarded by the Canceling status so repeated presses do not send cancel again.
        /// </summary>
        private void CancelBtnPressed()
        {
            if (status.CompareTo("Canceling") == 0)
            {
                return;
            }

            if (syncProgress == SyncProgress.Waiting)
            {
                // Stops the polling loop; the worker finishes at its next check after its current
                // sleep.
                continueWaiting = false;

                status = "Canceling";
                action = "";

                UpdateAction("Canceling...");
                UpdateAction("This may take 60 seconds.");
                syncService.CancelSync();
            }
            else
            {
                status = "Canceling";
                action = "";
                
                // Upload cannot be interrupted, so in those stages the user is told cancel takes
                // effect only after the posting is done.
                switch (syncProgress)
                {
                    case SyncProgress.GettingFieldSettings:
                        UpdateAction("Canceling...");
                        UpdateAction("Unable to stop the sync during upload.");
                        UpdateAction("The sync will cancel after the updates");
                        UpdateAction("have been posted.");

                        UpdateAction("If the mobile server appears frozen, ");
                        UpdateAction("this sync will automatically cancel ");
                        UpdateAction("after 5 minutes.");
                        break;

                    case SyncProgress.Uploading:
                        UpdateAction("Canceling...");
                        UpdateAction("Unable to stop the sync during upload.");
                        UpdateAction("The sync will cancel after the updates");
                        UpdateAction("have been posted.");
                        
                        UpdateAction("If the mobile server appears frozen, ");
                        UpdateAction("this sync will automatically cancel ");
                        UpdateAction("after 5 minutes.");
                        break;
                    case SyncProgress.DownloadingReferenceData:
                        UpdateAction("Canceling...");
                        break;
                    case SyncProgress.DownloadingMainData:
                        UpdateAction("Canceling...");
                        break;                    
                    case SyncProgress.DownloadingForms:
                        UpdateAction("Canceling...");
                        break;
                }

                syncService.CancelSync();

            }
            
        }

		public override void Load()
        {
        }

        public override void Reload()
        {
        }

        public override bool CanSync()
        {
            return false;
        }
        
        /// <summary>
        /// All navigation is blocked during sync, except the restart exit after a module update.
        /// </summary>
        public override bool CanNavigateForward(string uri)
        {
            if (autorestart)
            {
                return true;
            }

            serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate while syncing.", MessageType.Warning);
            return false;
        }
        
        public override bool CanNavigateBackward()
        {
            serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate while syncing.", MessageType.Warning);
            return false;
        }
	}
}
