/*
 * SetBtns has to run before the state methods do anything, because the grid keeps no buttons of
 * its own. After that, each button's click raises its matching event, and the Set…BtnState methods
 * enable or disable it.
 */
namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The child-record grid of an edit form: a BindableListviewControl whose Add, Edit and Delete
    /// buttons (made and placed by the form factory) raise AddBtnClicked, EditBtnClicked and
    /// DeleteBtnClicked.
    /// </summary>
    public class ChildListviewCtrl : BindableListviewControl, IChildListviewControl
    {
        public event ButtonClickedEventHandler AddBtnClicked;
        public event ButtonClickedEventHandler EditBtnClicked;
        public event ButtonClickedEventHandler DeleteBtnClicked;

        /// <summary>
        /// Null until SetBtns runs.
        /// </summary>
        private ImageButton addButton, editButton, deleteButton;

        public void SetBtns(ImageButton addButton, ImageButton editButton, ImageButton deleteButton)
        {
            this.addButton = addButton;
            this.editButton = editButton;
            this.deleteButton = deleteButton;
            // The delegate reads the event when the click happens, so listeners added after
            // SetBtns are still reached; with no listener, a click does nothing.
            addButton.Click += delegate { if (AddBtnClicked != null) AddBtnClicked(); };
            editButton.Click += delegate { if (EditBtnClicked != null) EditBtnClicked(); };
            deleteButton.Click += delegate { if (DeleteBtnClicked != null) DeleteBtnClicked(); };
        }

        /// <summary>
        /// Before SetBtns this call is ignored, and the state it asked for is not applied later.
        /// </summary>
        public void SetAddBtnState(bool enabled)
        {
            if (addButton != null)
                addButton.Enabled = enabled;
        }

        public void SetEditBtnState(bool enabled)
        {
            if (editButton != null)
                editButton.Enabled = enabled;
        }

        public void SetDeleteBtnState(bool enabled)
        {
            if (deleteButton != null)
                deleteButton.Enabled = enabled;
        }
    }
}
