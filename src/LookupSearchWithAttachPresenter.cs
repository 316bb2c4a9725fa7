/*
 * Presents a lookup screen. The constructor reads classname, namespace and filter from the URI,
 * attaches a list presenter for that class to the view's grid, and applies the filter. Edits to
 * the filter box and Show All re-filter the list, and a change in the list's attachment updates
 * the image. OK raises the selected value and Cancel raises a cancel event, then both navigate
 * back. Forward navigation and sync are refused with a warning, so the user must leave through OK
 * or Cancel.
 */
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    public class LookupSearchWithAttachPresenter : PresenterBase, IPresenter
    {
        private ILookupSearchWithAttachView view;

        private IServiceMgr serviceMgr;

        private BindableListviewPresenter listPresenter;

        private string filter = "";

        public LookupSearchWithAttachPresenter(ILookupSearchWithAttachView view, string uri, IServiceMgr serviceMgr) : base(uri)
        {
            Cursor.Current = Cursors.WaitCursor;

            string className = "";
            string nameSpace = "";
            GetUriString( "classname", ref className );
            GetUriString("namespace", ref nameSpace);
            this.view = view;
            this.serviceMgr = serviceMgr;
            // The title avoids a doubled suffix: "SignLookup" drops its 6-character "Lookup" and
            // becomes "Sign Lookup", and "Sign" also becomes "Sign Lookup".
            if ( className.EndsWith( "Lookup" ) )
            {
                screen = className.Substring( 0, className.Length - 6 ) + " Lookup";
            }
            else
            {
                screen = className + " Lookup";
            }

            this.view.FilterEditChanged += FilterEditChanged;
            this.view.ShowAllBtnPressed += ShowAllBtnPressed;
            this.view.OkBtnPressed += OKBtnPressed;
            this.view.CancelBtnPressed += CancelBtnPressed;
            // The list presenter must be attached to the class before UpdateList applies a filter
            // to it.
            listPresenter = new BindableListviewPresenter( view.GetGrid() );
            listPresenter.Attach( className, nameSpace);
            listPresenter.AttachmentChanged += AttachmentChanged;
            // An initial filter can come from the URI. It is shown in the edit box and applied by
            // the UpdateList call below.
            GetUriString( "filter", ref filter );
            view.Filter = filter;

            UpdateList();

            Cursor.Current = Cursors.Default;
        }

        private void UpdateList()
        {
            listPresenter.ApplyFilter(filter);
            // OK is enabled only while the filtered list has at least one row, and the record
            // count shown always matches that row count.
            if (listPresenter.GetNumRows() == 0)
            {
                view.SetOKBtnState( false );
            }
            else
            {
                view.SetOKBtnState(true);
            }
            view.SetRecordCount(listPresenter.GetNumRows());
        }

        private void AttachmentChanged(string attachment)
        {
            // The attachment path is passed through StringUtils.UpdateMUTCDPath before the view
            // loads it as an image.
            view.SetAttachmentImage(StringUtils.UpdateMUTCDPath( attachment ));
        }

        private void FilterEditChanged( string filter )
        {
            // The new text is stored before UpdateList, because UpdateList reads the field rather
            // than this parameter.
            this.filter = filter;
            Cursor.Current = Cursors.WaitCursor;
            UpdateList();
            Cursor.Current = Cursors.Default;
        }
        
        private void ShowAllBtnPressed()
        {
            // Both the edit box and the stored filter are cleared so they stay in step, and the
            // list then shows every row.
            view.Filter = "";
            filter = "";
            view.FilterEditSetFocus();

            Cursor.Current = Cursors.WaitCursor;
            UpdateList();
            Cursor.Current = Cursors.Default;
        }

        private void OKBtnPressed()
        {
            // A null or empty selection only shows a warning; the screen stays open and no event
            // is raised.
            if (( view.SelectedItem == null ) || ( view.SelectedItem.Length == 0 ))
            {
                serviceMgr.GetService<IMessageService>().DisplayMessage( "No entry selected.", MessageType.Warning );
                return;
            }

            // The event is raised before Back, so subscribers receive the value while this screen
            // is still current.
            serviceMgr.GetService<ISubscriberService>().RaiseFilterSelected( view.SelectedItem );
            serviceMgr.GetService<INavigationService>().Back();
        }

        private void CancelBtnPressed()
        {
            serviceMgr.GetService<ISubscriberService>().RaiseFilterCancelled();
            serviceMgr.GetService<INavigationService>().Back();
        }

        #region IPresenter Members

        public override void Load()
        {
            // With a prefilled filter, focus goes to the list so the user can pick a row at once;
            // otherwise it goes to the filter box for typing.
            if ( filter.Length > 0 )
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
            if ( filter.Length > 0 )
            {
                view.ListSetFocus();
            }
            else
            {
                view.FilterEditSetFocus();
            }
        }

        public override bool CanNavigateForward( string uri )
        {
            // Always refuses, after telling the user why, so the screen can only be left through
            // its own buttons.
            serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to navigate from this screen. Please choose select or cancel.", MessageType.Warning);
            return false;
        }

        public override bool CanSync()
        {
            // Sync is refused on every call, with a warning shown.
            serviceMgr.GetService<IMessageService>().DisplayMessage("Unable to sync from a lookup screen.", MessageType.Warning);
            return false;
        }

        public override bool CanNavigateBackward()
        {
            return true;
        }
        #endregion
    }
}
