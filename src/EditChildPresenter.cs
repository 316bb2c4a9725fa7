/*
 * Drives one add/edit screen for a business object whose class is named in the screen URI, working
 * through the reflection service rather than typed members. The constructor reads the URI, creates
 * or loads the model, works out its parent ID and title, attaches it to the view, wires view
 * events and subscribes to GPS events. Button handlers then change the model: GPS capture, photo
 * capture, support lookup and remote methods. Save, cancel and the navigation guards all go
 * through AttemptToSave, which validates, places the photo, saves and raises data events. In
 * auto-screen mode, navigation is refused, and save or cancel report completion instead of going
 * back. Unload must run to remove the GPS subscription.
 */
namespace QuateRio.Mobile.Core
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using Microsoft.WindowsMobile.Forms;
    using Microsoft.WindowsMobile.Status;
	using System.Windows.Forms;

    public class EditChildPresenter : PresenterBase, IPresenter
    {
        private IEditChildView view;

        private IMobileBusinessBase model;
        private IServiceMgr serviceMgr;
        private IReflectionService reflector;
        /// <summary>
        /// True only when the URI operation is exactly "add". It selects insert versus update
        /// events, carry-overs, the photo move and the required-file check.
        /// </summary>
        private bool adding;
        /// <summary>
        /// Comes from the "auto" URI flag. When set, save and cancel raise
        /// RaiseAutoScreenCompleted, and both navigation guards refuse to move.
        /// </summary>
        private bool autoScreen;

        private XYSelected captureListener;
        private EventHandler gpsEventsListener;
        private EventHandler updateDataListener;
        private SupportSelected supportListener;
        private string childName          = string.Empty;
        private string className          = string.Empty;
        private string parentId           = string.Empty;
        /// <summary>
        /// Set only in the constructor, for a non-top-level model that has an Attachment property.
        /// In every other case it stays empty when attachment paths are built.
        /// </summary>
        private string pageNameUsedForAttachmentDir = string.Empty;
        /// <summary>
        /// A callback supplied as the navigation parameter. AttemptToSave passes it the saved
        /// object's oid, and it may be null.
        /// </summary>
        private ChildSelected navParam;
        /// <summary>
        /// The AutoEvent and AutoInspection settings are cleared just before AutoScreenManager
        /// runs, so the automatic follow-up starts only once per screen.
        /// </summary>
        private bool autoAddEvent;
        private bool autoAddInspection;
        private bool topLevel = true;
        private bool linked;
        /// <summary>
        /// Holds the last support ID applied. UpdateSupport returns early when it is given the same
        /// ID, so a repeated PropertyChanged for SupportID does not reload the support fields
        /// again.
        /// </summary>
        private string prevSupportID = "";
		/// <summary>
		/// Full path of the last photo taken here. AttemptToSave moves this file if Attachment was
		/// renamed afterwards.
		/// </summary>
		private string lastCapturedFilename = "";

        public EditChildPresenter(IEditChildView view, string uri, IServiceMgr serviceMgr)
            : base(uri)
        {
            this.serviceMgr = serviceMgr;
            this.view = view;
            // The navigation parameter must be a ChildSelected delegate or null, because any other
            // type fails this cast.
            this.navParam = (ChildSelected)serviceMgr.GetService<INavigationService>().GetParameter();
            this.reflector = serviceMgr.GetService<IReflectionService>();

            string operation = this.GetOperation();
            this.GetUriString("childname", ref this.childName);
            this.GetUriString("classname", ref this.className);
            this.GetUriString("parentid", ref this.parentId);
            this.GetUriBoolean("auto", ref this.autoScreen);
            this.GetUriBoolean("linked", ref this.linked);
            
            // A parentOid of 0 (the default when the URI has none) means a new top-level record.
            // Any other value creates a child record tied to that parent oid and to parentId.
            if (operation.CompareTo("add") == 0)
            {
                this.adding = true;
                int parentOid = 0;
	        this.GetUriInteger("parentoid", ref parentOid);			
                if (parentOid == 0)
                {
                    this.topLevel = true;
                    this.model = (IMobileBusinessBase)this.reflector.New(this.className);
                    // The setting key is the class name plus a suffix; for example, class "Signs"
                    // reads "SignsAutoInspection".
                    this.autoAddInspection = Settings.GetBoolSetting(this.className + "AutoInspection");

	            // A new top-level record has no saved position yet, so the map selection is
	            // cleared.
	            this.serviceMgr.GetService<IToolbarService>().SetMapSelectValues(string.Empty, 0);
                }
                else
                {
                    this.topLevel = false;
                    this.model = (IMobileBusinessBase)this.reflector.NewChild(this.className, parentOid, this.parentId);
                }

                this.screen = "Add " + StringUtils.GetRSetConceptualNameFromNamespace(this.className);
            }
            else
            {
                int oid = 0;
                this.GetUriInteger("oid", ref oid);
                this.model = (IMobileBusinessBase)this.reflector.Get(this.className, oid);
                // The ID shown in the title comes from ID, then WorksheetID, and is empty if the
                // model has neither. A WorksheetID also fills parentId when the URI supplied none.
                string navigationId = "";
                if(this.reflector.DoesPropertyExist(this.model, "ID"))
                {
                    navigationId = (string)this.reflector.GetProperty(this.model, "ID");
                }
				else if(this.reflector.DoesPropertyExist(this.model, "WorksheetID"))
				{
					navigationId = (string)this.reflector.GetProperty(this.model, "WorksheetID");
					if(string.IsNullOrEmpty(this.parentId))
					{
						this.parentId = navigationId;
					}
				}

                this.screen = "Edit " + StringUtils.GetRSetConceptualNameFromNamespace(this.className) + " " + navigationId;
				// Only models without ParentOid (top-level ones) set the map selection to their
				// recordset name and oid.
				if(!this.reflector.DoesPropertyExist(this.model, "ParentOid"))
				{
					Recordset recordset = (Recordset)this.reflector.CreateInstance(this.className+"Recordset");
					this.serviceMgr.GetService<IToolbarService>().SetMapSelectValues(recordset.GetRsetName(), oid);
				}

				// When parentId is still empty, it is derived from the loaded model. The three
				// work-order log classes read their WorkOrder property. Other classes use the
				// recordset's second field: a string field names a model property (a leading
				// underscore is dropped, so "_SupportID" becomes "SupportID"), and any other type
				// resolves the top-level parent ID from ParentOid. Any exception leaves parentId
				// unchanged.
				if(string.IsNullOrEmpty(this.parentId) == true)
				{
					if(this.className.CompareTo("WorkOrdersEquipmentLog") == 0 ||
						this.className.CompareTo("WorkOrdersLaborLog") == 0 ||
						this.className.CompareTo("WorkOrdersMaterialLog") == 0)
					{
						Type objType = model.GetType();
						PropertyInfo workOrderProperty = objType.GetProperty("WorkOrder");
						if(workOrderProperty != null)
						{
							this.parentId = workOrderProperty.GetValue(model, null).ToString();
						}
					}
					else
					{
						try
						{
							Recordset recordset = (Recordset)this.reflector.CreateInstance(this.className+"Recordset");
							if(!recordset.IsTopLevel() && recordset.GetFields().Count >= 2)
							{
								FieldDefinition childFieldDef = recordset.GetFields()[1];
								if(childFieldDef.MobileType.ToLower() == "string")
								{
	                            
									string parentFieldMemberName = childFieldDef.CGFieldUID;
									if(parentFieldMemberName.StartsWith("_"))
									{
										parentFieldMemberName = parentFieldMemberName.Substring(1);
									}

									this.parentId = (string)this.reflector.GetProperty(this.model, parentFieldMemberName);
								}
								else
								{
									this.parentId = DatabaseUtilities.GetTopLevelParentIDFromRecordset((Recordset)this.reflector.CreateInstance(this.className+"Recordset"), 
										(int)this.reflector.GetProperty(this.model, "ParentOid"));
								}
							}
						}
						catch(Exception)
						{
						}
					}
				}
					// For an edit, top-level status depends only on whether the model has
					// ParentOid, which replaces the field's default of true.
					if(this.reflector.DoesPropertyExist(this.model, "ParentOid"))
                {
                    this.topLevel = false;
                }
                else
                {
                    this.topLevel = true;
                }
                if(this.topLevel)
                {
                    // Edited top-level records go into the recently-used list now, while added
                    // ones are listed only after a successful save.
                    MRUInfoList.Add(className, this.model.GetOid());
                }
            }

            if(this.topLevel)
            {
                // Applies to top-level records in both add and edit mode.
                this.autoAddEvent = Settings.GetBoolSetting(this.className + "AutoEvent");
            }

            // The model must be attached to the view before PropertyChanged is hooked and before
            // any view events are wired up.
            this.view.AttachModel(this.model, this.parentId, this.className, this.adding, this.linked, serviceMgr);
            this.reflector.AddListener(this.model, "PropertyChanged", new PropertyChangedEventHandler(this.HandleModelPropertyChanged));

            if(this.autoScreen == true) 
            {
                this.view.SetCancelButtonText("Bypass");
            }

			this.view.SetParentId(this.parentId, this.className);
			// The satellite count shows "0" until the first GPS event updates it.
			this.view.SatelliteCount = "0";
			
			if(reflector.DoesPropertyExist(model, "MUTCDCode"))
			{
				UpdateMUTCDImage();
			}

            // Child records with an attachment get a preview at once. The attachment folder name
            // comes from the model's namespace, and for edits the file name field is disabled.
            if(!this.topLevel && this.reflector.DoesPropertyExist(this.model, "Attachment") == true)
            {
                
                this.pageNameUsedForAttachmentDir = StringUtils.GetRSetConceptualNameFromNamespace(this.model.GetType().Namespace);
                string attachmentFilename = (string)this.reflector.GetProperty(this.model, "Attachment");
                string fullFileFromDevice = StringUtils.BuildDeviceAttachmentPath(attachmentFilename, this.pageNameUsedForAttachmentDir);
                

                this.view.SetAttachmentImage(fullFileFromDevice);
                if (this.adding == false)
                {
                    this.view.DisableAttachmentName();
                }
            }

            if(this.reflector.DoesPropertyExist(this.model, "SupportID") == true)
            {
                // Recording the starting SupportID stops the first change notification from
                // reloading the same support.
                this.prevSupportID = (string)this.reflector.GetProperty(this.model, "SupportID");
                this.UpdateSupportCount();
            }

            this.view.BtnClicked +=						new BtnClickedEventHandler(this.BtnClicked);
            this.view.SaveBtnPressed +=					new ButtonClickedEventHandler(this.SaveBtnPressed);
            this.view.CancelBtnPressed +=				new ButtonClickedEventHandler(this.CancelBtnPressed);
            this.view.GPSDialogBtnPressed +=			new ButtonClickedEventHandler(this.GPSDialogBtnPressed);
            this.view.CaptureGPSBtnPressed +=			new ButtonClickedEventHandler(this.CaptureGPSBtnPressed);
            this.view.SelectedAttachmentChanged +=		new SelectedAttachmentChangedHandler(this.SelectedAttachmentChanged);
            this.view.ScreenResize +=					new ScreenResizeHandler(this.ScreenResize);
            
            // These delegates are kept in fields so the same instances can later be removed in
            // ClearHandlers and Unload. The capture and support listeners are only subscribed when
            // their dialog is opened.
            this.captureListener = new XYSelected(this.HandleCapture);
            this.supportListener = new SupportSelected(this.HandleSupportSelected);
            this.gpsEventsListener = new EventHandler(this.HandleGPSEvents);
			this.updateDataListener = new EventHandler(this.HandleUpdateData);

			// This subscription lasts until Unload and is not removed by Reload.
			this.serviceMgr.GetService<IEventChannel>().Subscribe(MobileEventType.GPS, gpsEventsListener);
			this.view.SetInitialAttachmentImage();
        }
		
		protected string GetParentPageName()
		{
			return "";
		}

		/// <summary>
		/// The view is not touched here. The event is handed to the navigation service's UpdateUI
		/// together with updateDataListener.
		/// </summary>
		private void HandleGPSEvents(object sender, EventArgs args)
		{
			serviceMgr.GetService<INavigationService>().UpdateUI(updateDataListener, args);
		}

		private void HandleUpdateData(object sender, EventArgs args)
		{
			// The sender must be a GPSEventArgs, whose SatellitesInSolution value goes straight to
			// the view.
			view.SatelliteCount = ((GPSEventArgs)sender).SatellitesInSolution;
		}

        /// <summary>
        /// X and Y always go onto this model. The Loc* details go onto a parent record when this
        /// model's type name ends in "Coordinates" (for example, "SignsCoordinates" loads "Signs"
        /// by ParentOid), and that parent is saved at once. Otherwise they stay on this model until
        /// it is saved. Each Loc* property is written only if it exists.
        /// </summary>
        private void HandleCapture(double x, double y, string accuracy, string gpsDate, string correctionType,
			string receiverType, string hDOP, string pDOP)
        {
            reflector.SetProperty(this.model, "X", x);
            reflector.SetProperty(this.model, "Y", y);

			# region Desperately Seeking Appropriate Children
			Type type = model.GetType();
			IMobileBusinessBase parentModelOfMyself = this.model;
			bool breadCrumbsFound = false;

			if( type.Name.EndsWith("Coordinates") )
			{
				string possibleParentName = type.Name.Substring(0, type.Name.Length - "Coordinates".Length);

				parentModelOfMyself = (IMobileBusinessBase)this.reflector.Get(possibleParentName, 
						(int)reflector.GetProperty(model, "ParentOid") );
				breadCrumbsFound = true;
			}
			#endregion

			double? hdopDouble = new double?();
			double? pdopDouble = new double?();

			if(String.IsNullOrEmpty(hDOP) == false)
			{
				hdopDouble = Convert.ToDouble(hDOP);
			}
			if(String.IsNullOrEmpty(pDOP) == false)
			{
				pdopDouble = Convert.ToDouble(pDOP);
			}

			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocHDOP"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocHDOP", hdopDouble);
			}
			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocPDOP"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocPDOP", pdopDouble);
			}
			
			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocCorrectionType"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocCorrectionType", correctionType);
				
			}
			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocReceiverType"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocReceiverType", receiverType);
			}
			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocEstimatedAccuracy"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocEstimatedAccuracy", accuracy);
			}
			if(reflector.DoesPropertyExist(parentModelOfMyself, "LocGPSDate"))
			{
				reflector.SetProperty(parentModelOfMyself, "LocGPSDate", gpsDate);
			}

			if(breadCrumbsFound)
			{
				reflector.Save(parentModelOfMyself);
			}
        }

		private void HandleSupportSelected(string filter)
		{
			this.UpdateSupport(filter);
		}

        /// <summary>
        /// A change to MUTCDCode updates the sizes before the image, and a change to SupportID
        /// loads the related support data. Every change, including these, then refreshes the view
        /// binding for that property.
        /// </summary>
        private void HandleModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.CompareTo("MUTCDCode") == 0)
            {
                this.HandleMUTCDCodeChanged();
				UpdateMUTCDImage();
            }
			else if(e.PropertyName.CompareTo("SupportID") == 0)
			{
				UpdateSupport((string)reflector.GetProperty(model, "SupportID"));
			}


            this.view.ResetBinding(e.PropertyName);
        }
        
        /// <summary>
        /// Returns true when the text contains no digit, so "" or "N/A" give true and "24in" gives
        /// false. A true result means the size counts as not entered.
        /// </summary>
        private bool CheckIfNullQuantity(string value)
        {
            foreach(char ch in value)
            {
                if(Char.IsDigit(ch) == true)
                {
                    return false;
                }
            }

            return true;
        }

		/// <summary>
		/// Looks up the model's MUTCDCode with MutcdCodesInfoList.GetList followed by Find. Any
		/// failure, or a missing list, returns null.
		/// </summary>
		private Object GetMUTCDInfo()
		{
			try
			{
				string mutcdCode = (string)reflector.GetProperty(model, "MUTCDCode");
				Object mutcdInfoList = reflector.InvokeStaticMethod("MutcdCodesInfoList", "GetList", null);
				if(mutcdInfoList == null)
				{
					return null;
				}
				return reflector.InvokeMethod(mutcdInfoList, "Find", new object[] { mutcdCode });
			}
			catch(Exception)
			{
				return null;
			}
		}

        /// <summary>
        /// With no MUTCD entry, or an entry without an Attachment property, the view receives an
        /// empty file name.
        /// </summary>
        private void UpdateMUTCDImage()
        {
            string filename = "";
			Object mutcdInfoObj = GetMUTCDInfo();
			if(mutcdInfoObj != null)
			{
				if(reflector.DoesPropertyExist(mutcdInfoObj, "Attachment"))
				{
					filename = (string)reflector.GetProperty(mutcdInfoObj, "Attachment");
				}
			}
            view.SetMutcdImage(filename);
        }
        
        /// <summary>
        /// Copies the MUTCD default height and width into the sign's size. It stops early when
        /// there are no defaults or the sizes already match. The user is asked first only if either
        /// current size contains a digit: an empty sign size is overwritten silently, while
        /// "30"/"30" against defaults "36"/"36" prompts.
        /// </summary>
        private void HandleMUTCDCodeChanged()
        {
            try
            {
				Object mutcdInfoObj = GetMUTCDInfo();
				if(mutcdInfoObj == null)
				{
					return;
				}

				string mutcdHeight = "";
                string mutcdWidth  = "";

				if(reflector.DoesPropertyExist(mutcdInfoObj, "Height"))
				{
					mutcdHeight = (string)reflector.GetProperty(mutcdInfoObj, "Height");
				}
				if(reflector.DoesPropertyExist(mutcdInfoObj, "Width"))
				{
					mutcdWidth = (string)reflector.GetProperty(mutcdInfoObj, "Width");
				}

				if(String.IsNullOrEmpty(mutcdHeight) && String.IsNullOrEmpty(mutcdWidth))
				{
					return;
				}

				string signHeight= "";
				string signWidth = "";
				if(reflector.DoesPropertyExist(model, "SizeHeight"))
				{
					signHeight = (string)reflector.GetProperty(model, "SizeHeight");
				}
				if(reflector.DoesPropertyExist(model, "SizeWidth"))
				{
					signWidth = (string)reflector.GetProperty(model, "SizeWidth");
				}
				if(mutcdHeight == signHeight && mutcdWidth == signWidth)
				{
					return;
				}
				if(CheckIfNullQuantity(signHeight) == false || CheckIfNullQuantity(signWidth) == false)
                {
                    string questionMessage =
                        "The sizes for the selected MUTCD code are different than the current sign's.\n" +
                        "Do you wish to replace the current sizes with the MUTCD default sizes?";
                    if (serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion(questionMessage) == false)
                    {
                        return;
                    }
                }

				if(reflector.DoesPropertyExist(model, "SizeHeight"))
				{
					reflector.SetProperty(this.model, "SizeHeight", mutcdHeight);
				}
				if(reflector.DoesPropertyExist(model, "SizeWidth"))
				{
					reflector.SetProperty(this.model, "SizeWidth",  mutcdWidth);
				}
            }
            catch (Exception)
            {
            }
        }

		private void UpdateSupport(string supportId)
		{
			try
			{				
				// Setting prevSupportID before SetProperty means a PropertyChanged raised by that
				// SupportID write, which calls back here with the same ID, returns at this check.
				if(this.prevSupportID.CompareTo(supportId) == 0)
				{
					return;
				}

				this.prevSupportID = supportId;
				reflector.SetProperty(model, "SupportID", supportId);
				reflector.InvokeMethod(model, "LoadSupportRelatedFieldsFromSupport", new object[] { supportId } );
			}
			catch(Exception)
			{
			}

			// Runs even when the lines above throw or return early, so the label always matches
			// the model's current SupportID.
			this.UpdateSupportCount();
		}

		private void UpdateSupportCount()
		{
			int numberOfSignsOnSupport = (int)this.reflector.InvokeStaticMethod("SignsSupports", "GetNumberOfSignsOnSupport", 
													new object[] { (string)reflector.GetProperty(model, "SupportID") });
			// The label reads, for example, "3 on this support". Exceptions from the count lookup
			// are not caught here.
			this.view.SupportCountLabel = numberOfSignsOnSupport.ToString() + " on this support";
		}


        private void BtnClicked(string btnName)
        {
            // The btnCapture prefix is checked before the exact names. Names that match none of
            // the cases fall through to the btnRemote check below.
            if(btnName.StartsWith("btnCapture") == true)
            {
                this.CaptureImageBtnPressed();
                return;
            }

            switch(btnName)
            {
                case "btnCloseWO":
                    {
                        // Close is invoked first, then rules are checked. If any rule fails, a
                        // warning is shown and nothing is saved.
                        this.reflector.InvokeMethod(this.model, "Close", null);
                        string message = model.CheckRules();
                        if (string.IsNullOrEmpty(message) == false)
                        {
                            this.serviceMgr.GetService<IMessageService>().DisplayMessage(message, MessageType.Warning);
                            return;
                        }
                        this.reflector.Save(this.model);
                        this.view.RefreshAllChildGrids();
                        return;
                    }
                case "btnCloseReq":
                    {
                        // Only Close is invoked, with no rule check, save or grid refresh.
                        this.reflector.InvokeMethod(this.model, "Close", null);
                        return;
                    }
                case "btnAddSupport":
                    {
						this.AddSupportBtnPressed();
                        return;
                    }
                case "btnFindSupport":
                    {
						this.FindSupportBtnPressed();
                        return;
                    }

			    case "btnSupports":
                    {
                        this.SupportBtnPressed();
                        return;
                    }
                default:
					break;
            }

            if(btnName.StartsWith("btnRemote") == true)
            {
                try
                {
                    // The text after the prefix is used as the name of a parameterless model
                    // method, so "btnRemoteClose" calls Close. Failures are ignored.
                    string remoteName = btnName.Substring("btnRemote".Length);
                    this.reflector.InvokeMethod(this.model, remoteName, null);
                }
                catch(Exception)
                {
                }
                
            }
        }

        private void AddSupportBtnPressed()
        {
			string newSupportId = (string)this.reflector.InvokeStaticMethod("SignsSupports", "NewSupportsId", null);
			
			try
			{
				// An ID that already exists only produces a warning, and it is still assigned on
				// the next line. Errors from the check itself are ignored.
				if((bool)this.reflector.InvokeStaticMethod("SignsSupports", "IDExists", new object[] { newSupportId }))
				{
					serviceMgr.GetService<IMessageService>().DisplayMessage("The generated support id ("+newSupportId+") already exists.  Please check your autonumber settings for supports.", MessageType.Warning);
				}
			}
			catch(Exception)
			{
			}
			
			this.reflector.SetProperty(model, "SupportID", newSupportId);
			this.UpdateSupportCount();
        }

        private void FindSupportBtnPressed()
        {
            // The listener is added before the search screen opens, so the chosen support reaches
            // HandleSupportSelected. ClearHandlers removes it again on Reload or Unload.
            this.serviceMgr.GetService<ISubscriberService>().SupportSelected += this.supportListener;
            this.serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/Components/Signs/Supports/Search?filter=" + (string)this.reflector.GetProperty(model, "STREETNAME"));
        }

        private void SupportBtnPressed()
        {
            string supportID = (string)this.reflector.GetProperty(this.model, "SupportID");
			supportID = supportID.Trim();

			// A blank ID or a support with no signs both show "No records found." without
			// navigating. Otherwise, the Signs list opens filtered by the formatted support ID.
			if(supportID.Length == 0)
			{
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("No records found.", MessageType.Warning);
                return;
			}

            int count = (int)this.reflector.InvokeStaticMethod("SignsSupports", "GetNumberOfSignsOnSupport", new object[] { supportID });

            if(count == 0)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("No records found.", MessageType.Warning);
                return;
            }

            string uri = "Mobile/SearchList?pagename=Signs&class=";
            string filter = string.Format("(_SupportID={0})", DatabaseUtilities.FormatStringValue(supportID));

            this.serviceMgr.GetService<INavigationService>().ShowScreen(uri, filter);
        }

		private void GPSDialogBtnPressed()
		{
			// The capture listener must be subscribed before the GPS screen opens, so that the
			// position it returns reaches HandleCapture.
			this.serviceMgr.GetService<ISubscriberService>().XYSelected += this.captureListener;
			this.serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/GPS?");
		}

		private void CaptureGPSBtnPressed()
		{
			double latitude = 0;
			double longitude = 0;
			string hDOP = "";
			string pDOP = "";
			string correctionType = "";
			string accuracy = "";
			string gpsDate = "";
			string receiverType = "";

			if(this.serviceMgr.GetService<IGPSService>().GetPosition(ref latitude, ref longitude, 
					ref hDOP, ref pDOP, ref correctionType, ref accuracy,
					ref gpsDate, ref receiverType) == true)
			{
				// Transform converts the coordinates in place. Longitude then becomes X and
				// latitude becomes Y.
				this.serviceMgr.GetService<ICoordinateTransformService>().Transform(ref longitude, ref latitude);

				HandleCapture(longitude, latitude, accuracy, gpsDate, correctionType, receiverType, hDOP, pDOP); 
			}
			else
			{
				// When no fix is available, X and Y are set to null, while the Loc* details are
				// left unchanged.
				this.reflector.SetProperty(this.model, "X", null);
				this.reflector.SetProperty(this.model, "Y", null);
				serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to get position.", MessageType.Warning);
			}
		}

        private void SelectedAttachmentChanged(string attachmentClassName, int oid)
        {
            // An oid of 0 means nothing is selected, so the preview is left unchanged.
            if(oid == 0)
            {
                return;
            }
            
            string recordsetClassName = attachmentClassName + "Recordset";
            Recordset recordset       = (Recordset)this.reflector.CreateInstance(recordsetClassName);
            string rsetName           = recordset.GetRsetName();
            // The recordset's first field is used as the primary key for looking up the stored
            // attachment path. Only that path's file name is kept, and the full path is then
            // rebuilt under the folder named after the recordset's namespace.
            string primaryKeyField    = recordset.GetFields()[0].CGFieldUID;

            
            string attachmentPath = DatabaseUtilities.GetAttachmentPath(rsetName, oid, primaryKeyField);
            
            string filename = StringUtils.GetFileNameFromPath(attachmentPath);
            
            string fullFileFromDevice = StringUtils.BuildDeviceAttachmentPath(filename, StringUtils.GetRSetConceptualNameFromNamespace(recordset.GetType().Namespace));

            this.view.SetAttachmentImage(fullFileFromDevice);
        }

        private void FireDataServiceEvents()
        {
            Recordset recordset = (Recordset)this.reflector.CreateInstance(this.className + "Recordset");
            string recordsetName = recordset.GetRsetName();

            int oid = this.model.GetOid();
            // A child record reports its parent's oid. For example, a child with ParentOid 12
            // raises the event for oid 12, not its own.
            if (this.reflector.DoesPropertyExist(model, "ParentOid"))
            {
                oid = (int)reflector.GetProperty(model, "ParentOid");
            }

            if (this.adding == true)
            {
                this.serviceMgr.GetService<IDataService>().RaiseAfterInsert(recordsetName, oid);
            }
            else
            {
                this.serviceMgr.GetService<IDataService>().RaiseAfterUpdate(recordsetName, oid);
            }
        }

        private void SaveBtnPressed()
        {
            if(this.AttemptToSave() == false)
            {
                return;
            }

            // Runs only after a successful save. Auto-screen mode reports completion, pending auto
            // event or inspection screens run next, and otherwise the screen goes back.
            if (this.autoScreen)
            {
                this.serviceMgr.GetService<ISubscriberService>().RaiseAutoScreenCompleted();
                return;
            }

            if (this.autoAddEvent == true || this.autoAddInspection == true)
            {
                int oid = (int)this.reflector.GetProperty(this.model, "Oid");
                string navigationId = (string)this.reflector.GetProperty(this.model, "ID");

                AutoScreenManager autoManager = new AutoScreenManager(this.autoAddEvent, this.autoAddInspection,
                    this.className, oid, navigationId, false, "");
                // Both flags are cleared before Execute, so a later save from this screen does not
                // start the automatic screens again.
                this.autoAddEvent = false;
                this.autoAddInspection = false;
                autoManager.Execute();
                return;
            }
            
			this.serviceMgr.GetService<INavigationService>().Back();
        }

        /// <summary>
        /// The steps run in a fixed order: rules, equipment check, attachment file, save,
        /// carry-overs, recently-used list, data events, then the callback. Any failure before the
        /// save returns false with nothing saved. Only MobileException is caught here, so other
        /// exceptions reach the caller.
        /// </summary>
        private bool AttemptToSave()
        {
			try
			{

				string message = model.CheckRules();
				if (message.Length > 0)
				{
					serviceMgr.GetService<IMessageService>().DisplayMessage(message, MessageType.Warning);
					return false;
				}

				// Are we trying to add an EquipmentConditions record without the supplied
				// EquipmentID belonging to the supplied Signal Group? If so, tell user no.
				if(model.GetType().Name == "SignalGroupsInspectionsEquipmentConditions")
				{
					// The equipment check runs only when all three properties exist. Without them,
					// the record is saved without it.
					if(reflector.DoesPropertyExist(model, "EquipmentID") &&
						reflector.DoesPropertyExist(model, "EquipmentType") &&
						reflector.DoesPropertyExist(model, "ParentOid"))
					{
						// Get the needed values out:
						string equipmentId = (string)reflector.GetProperty(model, "EquipmentID");
						string equipmentType = (string)reflector.GetProperty(model, "EquipmentType");
						int signalGroupOid = (int)reflector.GetProperty(model, "ParentOid");

						if(!DatabaseUtilities.IsEquipInSignalGroup(equipmentId, equipmentType, signalGroupOid))
						{						
							serviceMgr.GetService<IMessageService>().DisplayMessage("Equipment ID is not part of specified Signal Group", MessageType.Warning);
							return false;
						}
					}
				}

				if (this.reflector.DoesPropertyExist(this.model, "Attachment") == true)
				{
					string attachmentFilename = (string)this.reflector.GetProperty(this.model, "Attachment");
					string fullPathToFile     = StringUtils.BuildDeviceAttachmentPath(attachmentFilename, this.pageNameUsedForAttachmentDir);

					// When adding, if Attachment was renamed after a photo was taken, the photo
					// file is moved to the path built from the new name before the file check
					// below.
					if(this.lastCapturedFilename.Length > 0 && 
						this.adding == true && 
						fullPathToFile != this.lastCapturedFilename &&
						File.Exists(this.lastCapturedFilename) == true)
					{
						File.Move(this.lastCapturedFilename, fullPathToFile);
					}

					// New records must have the attachment file on the device and are marked
					// Captured. Edits skip both steps.
					if(this.adding == true)
					{
						if(File.Exists(fullPathToFile) == false)
						{
							string message2 = string.Format("Unable to find file {0}. ", fullPathToFile);
							serviceMgr.GetService<IMessageService>().DisplayMessage(message2, MessageType.Warning);
							return false;
						}

						if(this.reflector.DoesPropertyExist(this.model, "Captured") == true)
						{
							this.reflector.SetProperty(this.model, "Captured", 1);
						}
					}
				}

				this.reflector.Save(this.model);

				if(this.adding == true)
				{
					this.view.StoreCarryOvers();
				}


				if (this.topLevel == true && this.adding == true)
				{
					// Top-level records are added to the recently-used list here on add; edits
					// were already listed in the constructor.
					MRUInfoList.Add(className, this.model.GetOid());
				}

				this.FireDataServiceEvents();

				if( this.navParam != null )
				{
					// The callback receives the oid after Save, which for a new record is the one
					// just stored.
					this.navParam(this.model.GetOid());
				}

				return true;
			}
			catch(MobileException e)
			{
				serviceMgr.GetService<IMessageService>().DisplayException(e);
				return false;
			}
        }

        private void CancelBtnPressed()
        {
            if (autoScreen == true)
            {
                this.serviceMgr.GetService<ISubscriberService>().RaiseAutoScreenCompleted();
                return;
            }

            // If the record is clean, or the user answers No, the screen goes back without saving.
            // A Yes follows the same path as the Save button, except for auto-screen mode.
            if(model.IsDirty && this.serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("Data associated with the record has changed.\nDo you wish to save the changes?"))
            {
                if(this.AttemptToSave() == false)
                {
                    return;
                }
                if (this.autoAddEvent == true || this.autoAddInspection == true)
                {
                    int oid = (int)this.reflector.GetProperty(this.model, "Oid");
                    string navigationId = (string)this.reflector.GetProperty(this.model, "ID");

                    AutoScreenManager autoManager = new AutoScreenManager(this.autoAddEvent, this.autoAddInspection,
                        this.className, oid, navigationId, false, "");
                    this.autoAddEvent = false;
                    this.autoAddInspection = false;
                    autoManager.Execute();
                    return;
                }
                this.serviceMgr.GetService<INavigationService>().Back();
                return;
            }

			this.serviceMgr.GetService<INavigationService>().Back();
        }

        private void CaptureImageBtnPressed()
        {
            // Capture needs a camera and a model with both Attachment and Captured properties. The
            // last two cases return without any message.
            if(SystemState.CameraPresent == false)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("Camera not available.", MessageType.Warning);
                return;
            }

            if (this.reflector.DoesPropertyExist(this.model, "Attachment") == false)
            {
                return;
            }

            if (this.reflector.DoesPropertyExist(this.model, "Captured") == false)
            {
                return;
            }

            this.CaptureImage();
        }

        private void CaptureImage()
        {
            string filename = (string)this.reflector.GetProperty(this.model, "Attachment");
            if(string.IsNullOrEmpty(filename) == true)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("Filename required.", MessageType.Warning);
                return;
            }

			// The file name is forced to a .jpg extension, so "photo.png" becomes "photo.jpg",
			// "photo" becomes "photo.jpg", and "PHOTO.JPG" stays as it is, because the comparison
			// is lowercase.
			string extension = Path.GetExtension(filename).ToLower();
            if(extension != ".jpg")
            {
				if(extension.Length > 0)
				{
					filename = filename.Substring(0, filename.Length - extension.Length);
				}
                filename += ".jpg";
            }

            string fullPathToFile = StringUtils.BuildDeviceAttachmentPath(filename, this.pageNameUsedForAttachmentDir);

			string attachmentDir = DirectoryService.AttachmentsDir;
			// A missing attachments folder is an error only when it is not the default folder
			// under the QuateRio directory.
			if(!Directory.Exists(attachmentDir) && 
				attachmentDir != DirectoryService.QuateRioDir + "Attachments\\")
			{
				serviceMgr.GetService<IMessageService>().DisplayMessage(string.Format("Attachment Directory {0} does not exist.", attachmentDir), MessageType.Warning);
				return;
			}

			string fullPath = "";
			try
			{
				// The record's own subfolder is created if it is missing. A failure here shows the
				// folder path and stops before the camera opens.
				fullPath = Path.GetDirectoryName(fullPathToFile);
                if (!Directory.Exists(fullPath))
                {
					Directory.CreateDirectory(fullPath);
                }
            }
			catch(Exception)
			{
                serviceMgr.GetService<IMessageService>().DisplayMessage(
					string.Format("Attachment Directory {0} does not exist.  Unable to create directory.", fullPath), MessageType.Warning);
                return;
			}

            try
            {
                CameraCaptureDialog dialog = new CameraCaptureDialog();
                dialog.DefaultFileName = filename;
                dialog.InitialDirectory = Path.GetDirectoryName(fullPathToFile);
                dialog.Mode = CameraCaptureMode.Still;
                dialog.StillQuality = CameraCaptureStillQuality.Normal;

                // The preview is cleared before the camera dialog opens and is set again at the
                // end, even when the dialog is cancelled.
                this.view.SetAttachmentImage("");

                if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Captured, Attachment and lastCapturedFilename are updated only if the dialog
                    // returned OK and the file exists at the expected path.
                    if(File.Exists(fullPathToFile))
                    {
                        this.reflector.SetProperty(this.model, "Captured", 1);
                        this.reflector.SetProperty(this.model, "Attachment", filename);
						this.lastCapturedFilename = fullPathToFile;
                    }
                }
            }
            catch(Exception)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to capture image.  Your device may be low on memory.", MessageType.Warning);
                return;
            }

            this.view.SetAttachmentImage(fullPathToFile);
        }

        private void ScreenResize()
        {
            // Only child records show an attachment preview, so top-level records have nothing to
            // redraw.
            if(this.topLevel)
            {
                return;
            }

            if(this.reflector.DoesPropertyExist(this.model, "Attachment") == true)
            {
                string attachmentFilename = (string)this.reflector.GetProperty(this.model, "Attachment");
                string fullFileFromDevice = StringUtils.BuildDeviceAttachmentPath(attachmentFilename, this.pageNameUsedForAttachmentDir);

                this.view.SetAttachmentImage(fullFileFromDevice);
            }
        }
        
        /// <summary>
        /// Auto-screen mode refuses navigation. A dirty record prompts to save: a No answer moves
        /// on without saving, and a failed save blocks the move. If automatic event or inspection
        /// screens are pending, they run with the target uri and true, and this method returns
        /// false instead of navigating.
        /// </summary>
        public override bool CanNavigateForward(string uri)
        {
            if(this.autoScreen == true)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate.", MessageType.Warning);
                return false;
            } 
            
            if(this.model.IsDirty && this.serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("Data associated with the record has changed.\nDo you wish to save the changes?"))
            {
                bool retVal = AttemptToSave();
                if (!retVal)
                {
                    return false;
                }
                if (this.autoAddEvent == true || this.autoAddInspection == true)
                {
                    int oid = (int)this.reflector.GetProperty(this.model, "Oid");
                    string navigationId = (string)this.reflector.GetProperty(this.model, "ID");

                    AutoScreenManager autoManager = new AutoScreenManager(this.autoAddEvent, this.autoAddInspection,
                        this.className, oid, navigationId, true, uri);
                    this.autoAddEvent = false;
                    this.autoAddInspection = false;
                    autoManager.Execute();
                    return false;
                }
                return true;
            }
            return true;
        }

        public override bool CanSync()
        {
            // Sync uses the same guard as forward navigation, with "Mobile/Sync?" as the target.
            return this.CanNavigateForward("Mobile/Sync?");
        }
        
        /// <summary>
        /// Behaves like CanNavigateForward, but pending automatic screens are started with false
        /// and an empty uri.
        /// </summary>
        public override bool CanNavigateBackward()
        {
            if (this.autoScreen == true)
            {
                this.serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate.", MessageType.Warning);
                return false;
            }
            
            if(this.model.IsDirty && this.serviceMgr.GetService<IMessageService>().DisplayYesNoQuestion("Data associated with the record has changed.\nDo you wish to save the changes?"))
            {
                bool retVal = this.AttemptToSave();
                if (!retVal)
                {
                    return false;
                }
                if (this.autoAddEvent == true || this.autoAddInspection == true)
                {
                    int oid = (int)this.reflector.GetProperty(this.model, "Oid");
                    string navigationId = (string)this.reflector.GetProperty(this.model, "ID");

                    AutoScreenManager autoManager = new AutoScreenManager(this.autoAddEvent, this.autoAddInspection,
                        this.className, oid, navigationId, false, "");
                    this.autoAddEvent = false;
                    this.autoAddInspection = false;
                    autoManager.Execute();
                    return false;
                }
                return true;
            }

            return true;
        }

        public override void Load()
        {
            string tabToFocus = "";
            // An absent "tab" parameter passes an empty name to the view.
            this.GetUriString("tab", ref tabToFocus);
            this.view.SetTab(tabToFocus);
            this.view.SetInitialFocus();
        }

        public override void Reload()
        {
            // Removes the capture and support listeners added when a dialog was opened. The GPS
            // event subscription stays in place.
            ClearHandlers();
			this.view.SetInitialAttachmentImage();
            this.view.SetInitialFocus();
        }

        public override void Unload()
        {
            this.ClearHandlers();
			// Unsubscribes the same listener instance that the constructor subscribed.
			this.serviceMgr.GetService<IEventChannel>().Unsubscribe(MobileEventType.GPS, gpsEventsListener);
			view.StopAutoCompleteRegenerates();
        }
        
        private void ClearHandlers()
        {
            this.serviceMgr.GetService<ISubscriberService>().XYSelected -= this.captureListener;
			this.serviceMgr.GetService<ISubscriberService>().SupportSelected -= this.supportListener;
        }

    }
}
