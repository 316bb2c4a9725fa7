/*
 * Drives the sync results screen: it loads the saved sync errors, shows the selected error's
 * message, and lets the user open or delete the record behind it. The view raises button and row
 * events. Each handler reads the selected row from the view, looks up the error in the model's
 * list by that index, and uses the service manager for types, navigation and messages. A delete
 * also marks the error's message and saves the model, so the error stays in the list.
 */
using System;
using System.Collections;
using System.Reflection;

using Csla;

namespace QuateRio.Mobile.Core
{	
	public class SyncResultsPresenter : PresenterBase, IPresenter
	{
        private readonly ISyncResultsView view;

        private readonly IServiceMgr serviceMgr;

        private readonly SyncResults model = new SyncResults();

        public SyncResultsPresenter( ISyncResultsView view, string uri, IServiceMgr serviceMgr )
            : base(uri)
		{
            this.view = view;
            this.serviceMgr = serviceMgr;
            // Load must come before AttachModel and RowChanged(0), so the view binds to filled
            // data and the details show the first error, or stay cleared when there is none. The
            // handlers are wired afterwards, so this first RowChanged call comes from here and not
            // from the view.
            model.Load();
            this.view.AttachModel(model);

            //update the view with the first row's data                        
            RowChanged(0);

            //register the presenter to the view events
            this.view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
            this.view.DeleteBtnPressed += new ButtonClickedEventHandler(DeleteBtnPressed);
            this.view.GotoBtnPressed += new ButtonClickedEventHandler(GoToBtnPressed);
            this.view.RowChanged += new ComboSelectedIndexChangedEventHandler(RowChanged);

            screen = "Sync Results";
        }

        public override void Load()
        {
            view.SetInitialFocus();
        }

        public override void Reload()
        {
            view.SetInitialFocus();
        }

        /// <summary>
        /// Creates the recordset by appending "Recordset" to the class name, checks for the OID in
        /// that table using the first field's UID as the key column, then deletes the record. A
        /// missing OID returns false with no message, while any exception shows an error message
        /// and returns false.
        /// </summary>
        private bool DeleteRecord( string className, int oid )
        {
            try 
            {
                // build the recordset
                Recordset recordset = (Recordset) serviceMgr.GetService<IReflectionService>().CreateInstance(className + "Recordset");
                
                // check if that OID even exists
                if (!DatabaseUtilities.IsOidInTable(recordset.GetRsetName(), recordset.GetFields()[0].CGFieldUID, oid)) 
                    return false;

                // perform the delete
                DatabaseUtilities.DeleteRecord(recordset, oid);
                return true;
            } 
            catch( Exception ) { }

            serviceMgr.GetService<IMessageService>().DisplayMessage("An error occurred while attempting to delete the record.", MessageType.Error);
            return false;
        }

        //button actions
        private void RowChanged( int index )
        {
            // update the details section of the view based on the last selected row in the list            
            ArrayList list = model.GetList();

            // An index outside the list, such as -1 for no selection, clears the details and
            // disables both buttons; an error with an empty class name has no record to open or
            // delete, so both buttons stay disabled.
            if( index < list.Count && index >= 0 )
            {
                SyncError error = (SyncError) list[index];
                
                // the '\n' characters need to be converted to "\r\n"
                view.Details = error.Message.Replace( "\n", "\r\n" );

                if( error.ClassName.Length == 0 ) 
                {
                    view.GoToBtnState = false;
                    view.DeleteBtnState = false;
                }
                else 
                {
                    view.GoToBtnState = true;
                    view.DeleteBtnState = true;
                }
            } 
            else 
            {
                view.Details = "";
                view.GoToBtnState = false;
                view.DeleteBtnState = false;
            }
        }

        private void GoToBtnPressed( )
        {
            //if the user presses the goto btn we want to open the errant record in edit mode
            try
            {
                int row = view.SelectedRow;

                if( row > -1 )
                {
                    ArrayList list = model.GetList();

                    // A row past the end of the list throws, and the catch below shows the
                    // exception text.
                    SyncError error = (SyncError)list[row];

                    string className = error.ClassName;
                    Type hopefulType = serviceMgr.GetService<IProductsService>().FindType( className );

                    if (hopefulType == null)
                    {
                        serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to load the record.  Object: " + className + " not found.", MessageType.Error);
                        return;
                    }

                    MethodInfo exists = hopefulType.GetMethod("Exists");
                    if (exists == null)
                    {
                        serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to find the exists method for " + className, MessageType.Error);
                        return;
                    }

                    // Invoking with a null target requires Exists to be static, take the OID as
                    // its only argument and return bool; anything else throws into the catch.
                    bool doesExist = (bool)exists.Invoke(null, new object[]{ error.Oid });

                    if (doesExist)
                    {
                        string url = string.Empty;

                        // Strips the root namespace and keeps the next segment, e.g.
                        // "QuateRio.Mobile.Roads.Sign" gives "Roads".
                        string fullProductName = hopefulType.FullName.Replace("QuateRio.Mobile.", "");
                        int dotPos = fullProductName.IndexOf('.');

                        if (dotPos >= 0)
                            fullProductName = fullProductName.Substring(0, dotPos);

                        // A top-level class Roads with OID 5 gives
                        // Mobile/Components/Roads/Edit?oid=5&classname=Roads&childname=..., while
                        // class Sign under product Roads gives
                        // Mobile/Components/Roads/Sign/Edit?oid=5&classname=Sign&childname=...;
                        // the conceptual name fills childname.
                        if (className.CompareTo(fullProductName) == 0) // this is a top level component
                        {
                            url = string.Format("Mobile/Components/{0}/Edit?oid={1}&classname={0}&childname={2}", className, error.Oid, error.ConceptualName);
                        }
                        else  // this is a related item
                        {
                            url = string.Format("Mobile/Components/{0}/{1}/Edit?oid={2}&classname={1}&childname={3}", fullProductName,
                                className, error.Oid, error.ConceptualName);
                        }

                        serviceMgr.GetService<INavigationService>().ShowScreen(url);
                    }
                    else
                        serviceMgr.GetService<IMessageService>().DisplayMessage("The record no longer exists on the mobile device.", MessageType.Warning);                    
                }
            } 
            catch( Exception e )
            {							
                serviceMgr.GetService<IMessageService>().DisplayMessage(e.ToString(), MessageType.Error);
            }
        }

        private void DeleteBtnPressed( )
        {
            //if the user presses the delete btn the errant record from the pda (only)
            int selectedRow = view.SelectedRow;

            if( selectedRow > -1 ) {
                try 
                {
                    ArrayList list = model.GetList();

                    SyncError error = (SyncError)list[selectedRow];
                    // When DeleteRecord returns false because the OID is already gone, nothing is
                    // shown and the message is left unchanged.
                    if (DeleteRecord( error.ClassName, error.Oid )) 
                    {
                        // refresh the view
                        error.Message = "This record has been deleted from the mobile device.\n\n" + error.Message;
                        model.Save();                        
                        // The error stays in the list, and RowChanged reloads the details so the
                        // prepended note appears at once.
                        RowChanged(selectedRow);
                    }
                } 
                catch( Exception e )
                {
                    serviceMgr.GetService<IMessageService>().DisplayMessage("Problem deleting record from mobile device. " + e.ToString(), MessageType.Warning );
                }
            }
        }

        private void CloseBtnPressed( )
        {
            //if the user presses the close btn we want to close the form
            serviceMgr.GetService<INavigationService>().Back();
        }
    }
}
