namespace QuateRio.Mobile.Core
{
	using System;
	using System.Reflection;
	using System.Data;
	using QuateRio.Mobile.Core;

	/// <summary>
	/// Presents a list of child records with add, edit and delete actions.
	/// </summary>
	public class ChildListviewPresenter : BindableListviewPresenter
	{
		public ChildListviewPresenter(IChildListviewControl ctrl) 
			: base(ctrl)
		{
			// The presenter holds the control's events, so the control keeps the presenter alive
			// while it lives.
			ctrl.SelectedRowChanged += new SelectedIndexChangedHandler(OnSelectedIndexChanged);
			ctrl.AddBtnClicked += new ButtonClickedEventHandler(AddBtnClicked);
			ctrl.EditBtnClicked += new ButtonClickedEventHandler(EditBtnClicked);
			ctrl.DeleteBtnClicked += new ButtonClickedEventHandler(DeleteBtnClicked);
		}

		public event SelectedAttachmentChangedHandler SelectedAttachmentChanged;
		private string conceptualName = string.Empty;
		private bool isLinkedRecordset = false;

		// The conceptual name of the child button.  Used to display the screen name.
		private void GetConceptualName()
		{
			Assembly ass = Assembly.Load(bindingNamespace);
			if(null == ass)
			{
				throw new MobileException("Unable to load the assembly: " + 
					bindingNamespace + "in GetConceptualName");
			}
			// The recordset class name is the binding class name with "Recordset" appended in the
			// binding namespace; e.g. class "Pipe" in "A.B" gives "A.B.PipeRecordset".
			string fullNS = bindingNamespace + "." + bindingClassName + "Recordset";
			Recordset rset = (Recordset)ass.CreateInstance(fullNS);
			if(null == rset)
			{
				throw new MobileException("Unable to create an instance of " + fullNS +
					"in GetConceptualName");
			}
			conceptualName = rset.GetConceptualName();
		}

		private int GetOidFromRow(int row)
		{
			if(row > -1)
			{
				// Every bound row type must expose an int property named Oid, or this cast fails.
				PropertyInfo pInfo = infoType.GetProperty("Oid");
				object oid = pInfo.GetValue(ctrl.List[row], null);
				return (int)oid;
			}
			// -1 means no row is selected.
			return -1;
		}

		private void ProcessChildSelected(int oid)
		{
			oidToSelect = oid;
			RefreshList();
			ShowEntries();
		}

		public void Refresh()
		{
			RefreshList();
			ShowEntries();
		}

		// Attachment has been selected
		private void OnSelectedIndexChanged(int index)
		{
			if(-1 == index)
			{
				// A cleared selection is reported as oid 0, not -1, to SelectedAttachmentChanged
				// listeners.
				oidToSelect = 0;
			}
			else
			{
				oidToSelect = GetOidFromRow(index);
			}
			if(null != SelectedAttachmentChanged)
			{
				// Fire event with the selected oid and classname
				SelectedAttachmentChanged(bindingClassName, oidToSelect);
			}
		}

		// Add was clicked
		private void AddBtnClicked()
		{
			string lrSnippet = "";
			if(isLinkedRecordset)
			{
				// Linked recordsets pass linked=true so the child screen can treat them as lookup
				// links.
				lrSnippet = "&linked=true";
			}
			INavigationService navService = MobileApp.GetServiceMgr().
				GetService<INavigationService>();
			// ProcessChildSelected is the callback, so the list reloads and selects the new child
			// after the screen closes.
			navService.ShowScreen("Mobile/Child/Add?&childname=" + conceptualName +
				"&classname=" + bindingClassName + lrSnippet + "&parentoid=" + parentOid +
				"&parentid=" + parentId, new ChildSelected(ProcessChildSelected));
		}

		// Edit was clicked
		private void EditBtnClicked()
		{
			string lrSnippet = "";
			if(isLinkedRecordset)
			{
				lrSnippet = "&linked=true";
			}
			// Make sure that something is selected
			int selectedRow = ctrl.GetSelectedRow();
			if(-1 == selectedRow)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("No Item Selected", MessageType.Warning);
				return;
			}
			// Get the selected oid
			int oid = GetOidFromRow(selectedRow);
			INavigationService navService = MobileApp.GetServiceMgr().
				GetService<INavigationService>();
			navService.ShowScreen("Mobile/Child/Edit?&childname=" + conceptualName +
				"&classname=" + bindingClassName + lrSnippet + "&oid=" + oid +
				"&parentid=" + parentId, new ChildSelected(ProcessChildSelected));
		}

		// Delete was clicked
		private void DeleteBtnClicked()
		{
			// Make sure that something is selected
			int selectedRow = ctrl.GetSelectedRow();
			if(-1 == selectedRow)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("No Item Selected", MessageType.Warning);
				return;
			}
			// Get the selected oid
			int oid = GetOidFromRow(selectedRow);
			// Get the class name
			Type productsType = 
				MobileApp.GetServiceMgr().GetService<IProductsService>().
				FindType(bindingClassName);
			if(null == productsType)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("Unable to find the object: " + bindingClassName + 
					" to delete from.", MessageType.Error);
				return;
			}
			// Find the can delete method
			MethodInfo mInfoCanDelete = productsType.GetMethod("CanDelete");
			if(null == mInfoCanDelete)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("Unable to find the candelete method for " + bindingClassName, 
					MessageType.Error);
				return;
			}
			// Invoke the can delete method.  If CanDelete is false then fire a warning
			object[] parms = new object[1];
			parms[0] = oid; 
			bool bCanDelete = (bool)mInfoCanDelete.Invoke(null, parms);
			if(false == bCanDelete)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("You can only delete records created since the last sync.", 
					MessageType.Error);
				return;
			}
			// Find the delete method
			MethodInfo mInfoDelete = productsType.GetMethod("Delete" + bindingClassName);
			if(null == mInfoDelete)
			{
				MobileApp.GetServiceMgr().GetService<IMessageService>().
					DisplayMessage("Unable to find the delete method for " + bindingClassName,
					MessageType.Error);
				return;
			}
			// Actually do the delete. Wrapped in a try/catch block so we can capture and report
			// error messages such as attemtping to delete a record with dependencies.
			try
			{
				mInfoDelete.Invoke(null, parms);
			}
			catch(Exception ex)
			{
				string exceptionMsg = ex.Message;

				// Reflection wraps errors thrown by the method, so the inner message is the one
				// that says why.
				if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
					exceptionMsg = ex.InnerException.Message;  // Use the most specific message available.. this was raised from deep inside the code.

				MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage(exceptionMsg, MessageType.Error);
				return;
			}

			// Fire the DataService's AfterDataDeleted Event
			FireDataServiceEvent();
			// Refresh the screen
			RefreshList();
			ShowEntries();
		}

		private void FireDataServiceEvent()
		{
			IServiceMgr svcMgr = MobileApp.GetServiceMgr();
			IReflectionService reflServ = svcMgr.GetService<IReflectionService>();
			Recordset rset = (Recordset)reflServ.CreateInstance(bindingClassName + "Recordset");
			string rsetName = rset.GetRsetName();
			IDataService dataService = svcMgr.GetService<IDataService>();
			// The event carries the parent oid, not the deleted child's oid.
			dataService.RaiseAfterDelete(rsetName, parentOid);
		}

		// This sets the pkey
		public void SetParentID(string parentId)
		{
			this.parentId = parentId;
		}

		public void Attach(string bindingClassName, string bindingNamespace,
			int parentOid, string parentId)
		{
			this.bindingClassName = bindingClassName;
			this.bindingNamespace = bindingNamespace;
			// Marks the list as bound to a parent before the base Attach runs.
			this.parentExists = true;
			this.parentOid = parentOid;
			this.parentId = parentId;
			// Set up conceptual name
			GetConceptualName();

			// Coordinate lists must not be sorted by the control.
			if(bindingClassName.EndsWith("Coordinates"))
				ctrl.DisableSort();

			// The base Attach is expected to set recordsetClassname, which the check below reads.
			Attach(bindingClassName, bindingNamespace);

			// Determine if this recordset is an lr.  If so, we don't attach the new button to the screen.
			if(!string.IsNullOrEmpty(recordsetClassname))
			{
				try
				{
					// Failure to create or inspect the recordset leaves isLinkedRecordset false.
					Recordset rset = (Recordset)MobileApp.GetServiceMgr().GetService<IReflectionService>().CreateInstance(recordsetClassname);
					if(rset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
						isLinkedRecordset = true;
				}
				catch(Exception)
				{ }
			}

			ShowEntries();
		}

		public void AddColumnBinding(string header, string binding, int width)
		{
			this.columnBindings.Add(binding);

			// Hack to take into account differences in DPI
			if(MobileApp.IsScreenHiRes())
				width *= 2;

			ctrl.AddColumn(header, width);
		}

		public string GetBindingClassName()
		{
			return bindingClassName;
		}

		public void InitializeListener()
		{
			if(null != SelectedAttachmentChanged)
			{
				// Fire event with the selected oid and classname
				SelectedAttachmentChanged(bindingClassName, oidToSelect);
			}
		}
	}
}
