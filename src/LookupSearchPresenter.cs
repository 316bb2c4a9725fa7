/*
 * Drives a lookup screen. The constructor reads the class, namespace and starting filter from the
 * URI, binds a filtered grid and hooks the view's events. Editing the filter or pressing Show All
 * re-queries the grid through UpdateList, which also sets the OK button and the record count. OK
 * publishes the chosen item and Cancel publishes a cancellation; both then release the grid's
 * objects, close the database connection and navigate back. Forward navigation and sync are
 * refused with a warning.
 */
using System;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
	public class LookupSearchPresenter: PresenterBase, IPresenter
	{

		private ILookupSearchView view;
		private IServiceMgr serviceMgr;

		BindableListviewPresenter listPresenter;

		string filter = "";

		public LookupSearchPresenter(ILookupSearchView view, string uri, IServiceMgr serviceMgr):base(uri)
		{

			Cursor.Current = Cursors.WaitCursor;

			string className = "";
			string namespaceName = "";

			base.GetUriString("classname", ref className);
			base.GetUriString("namespace", ref namespaceName);

			this.view = view;
			this.serviceMgr = serviceMgr;

			if (className.EndsWith("Lookup"))
			{
                // Strips the six-character Lookup suffix, so a class named CustomerLookup shows as
                // "Customer Lookup"; other names just get " Lookup" appended.
                screen = className.Substring(0, className.Length - 6) + " Lookup";
			}
			else
			{
                screen = className + " Lookup";
			}

			this.view.FilterEditChanged += new TextboxChangedEventHandler(FilterEditChanged);
			this.view.ShowAllBtnPressed += new ButtonClickedEventHandler(ShowAllBtnPressed);
			this.view.OkBtnPressed += new ButtonClickedEventHandler(OKBtnPressed);
			this.view.CancelBtnPressed +=new ButtonClickedEventHandler(CancelBtnPressed);
			
			// The list presenter is created and attached before UpdateList runs, because
			// UpdateList and every handler use it.
			listPresenter = new BindableListviewPresenter(view.GetGrid());
			listPresenter.Attach(className, namespaceName);

			base.GetUriString("filter", ref  this.filter);
			view.Filter = filter;

			UpdateList();


			Cursor.Current = Cursors.Default;
		}

		private void UpdateList()
		{
			listPresenter.ApplyFilter(this.filter);
			
			// OK is enabled only when the filter leaves at least one row, so an empty result can't
			// be confirmed.
			if (listPresenter.GetNumRows() == 0)
			{
				this.view.SetOKBtnState(false);
			}
			else
			{
				this.view.SetOKBtnState(true);
			}

			view.SetRecordCount(listPresenter.GetNumRows());
		}

		private void FilterEditChanged(string filter)
		{
			this.filter = filter;

			Cursor.Current = Cursors.WaitCursor;
			UpdateList();
			Cursor.Current = Cursors.Default;
		}

		private void ShowAllBtnPressed()
		{
			view.Filter = "";
			this.filter = "";
			view.FilterEditSetFocus();

			Cursor.Current = Cursors.WaitCursor;
			UpdateList();
			Cursor.Current = Cursors.Default;
			
		}

		private void OKBtnPressed()
		{
			// A null or empty selection shows a warning and keeps the screen open without raising
			// any event.
			if (view.SelectedItem == null || view.SelectedItem.Length == 0)
			{
				serviceMgr.GetService<IMessageService>().DisplayMessage("No entry selected.", MessageType.Warning);
				return;
			}

			serviceMgr.GetService<ISubscriberService>().RaiseFilterSelected(view.SelectedItem);
			listPresenter.ReleaseBusinessObjects();
			DbaseConnManager.CloseConnection();
			GC.Collect();
			serviceMgr.GetService<INavigationService>().Back();
		}

		private void CancelBtnPressed()
		{
			//Broadcast to all screens that filter was cancelled
			serviceMgr.GetService<ISubscriberService>().RaiseFilterCancelled();
			listPresenter.ReleaseBusinessObjects();
			DbaseConnManager.CloseConnection();
			GC.Collect();
			serviceMgr.GetService<INavigationService>().Back();

		}

		public override void Load()
		{
			// A filter passed in the URI has already narrowed the grid, so focus goes to the list;
			// otherwise it goes to the filter box.
			if (filter.Length > 0)
			{
				view.ListSetFocus();
			}
			else
			{
				view.FilterEditSetFocus();
			}
		}

		public override void Reload()
		{
			if (filter.Length > 0)
			{
				view.ListSetFocus();
			}
			else
			{
				view.FilterEditSetFocus();
			}
		}

		public override bool CanNavigateForward(string uri)
		{
			serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate from this screen. Please choose select or cancel.", MessageType.Warning);
			return false;
		}

		public override bool CanSync()
		{
			serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to sync from a lookup screen.", MessageType.Warning);
			return false;
		}

		public override bool CanNavigateBackward()
		{
			return true;
		}
	}
}
