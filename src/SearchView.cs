using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Class to define the common controls of the various instances of the search screens including the event 
    /// screens, work order screens, and inspection screens.
    /// </summary>
    public class SearchView : UserControl, ISearchView
    {
        // Required designer variable.
        private System.ComponentModel.IContainer components;
        private ColumnHeader[] columnHeaderList;
        private Label currentCountLabel;
        private Label countLabel;
        private ImageButton cancelBtn;
        private ImageButton viewBtn;
        private Label filterLabel;
        private ComboBox filterCombo;
        private BindableListviewControl eventList;

        private ViewMode mode = ViewMode.List;  // By default, the screen is a simple list.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.currentCountLabel = new System.Windows.Forms.Label();
            this.countLabel = new System.Windows.Forms.Label();
            this.filterLabel = new System.Windows.Forms.Label();
            this.filterCombo = new System.Windows.Forms.ComboBox();
            this.cancelBtn = new ImageButton();
            this.viewBtn = new ImageButton();
            this.eventList = new BindableListviewControl();
            this.SuspendLayout();
            // 
            // currentCountLabel
            // 
            this.currentCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.currentCountLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.currentCountLabel.Location = new System.Drawing.Point(40, 229);
            this.currentCountLabel.Name = "currentCountLabel";
            this.currentCountLabel.Size = new System.Drawing.Size(30, 14);
            // 
            // countLabel
            // 
            this.countLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.countLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.countLabel.Location = new System.Drawing.Point(4, 229);
            this.countLabel.Name = "countLabel";
            this.countLabel.Size = new System.Drawing.Size(32, 14);
            this.countLabel.Text = "Count:";
            // 
            // filterLabel
            // 
            this.filterLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterLabel.Location = new System.Drawing.Point(0, 5);
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Size = new System.Drawing.Size(125, 14);
            this.filterLabel.Text = "Show Events that are:";
            this.filterLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // filterCombo
            // 
            this.filterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterCombo.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo.Location = new System.Drawing.Point(127, 2);
            this.filterCombo.Name = "filterCombo";
            this.filterCombo.Size = new System.Drawing.Size(110, 19);
            this.filterCombo.TabIndex = 0;
            this.filterCombo.SelectedIndexChanged += new System.EventHandler(this.OnFilterComboChanged);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.BackColor = System.Drawing.SystemColors.Control;
            this.cancelBtn.Image = null;
            this.cancelBtn.Location = new System.Drawing.Point(180, 229);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(60, 20);
            this.cancelBtn.TabIndex = 3;
            this.cancelBtn.Text = "Close";
            this.cancelBtn.Click += new System.EventHandler(this.OnCancelBtnClick);
            // 
            // viewBtn
            // 
            this.viewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.viewBtn.BackColor = System.Drawing.SystemColors.Control;
            this.viewBtn.Image = null;
            this.viewBtn.Location = new System.Drawing.Point(120, 229);
            this.viewBtn.Name = "viewBtn";
            this.viewBtn.Size = new System.Drawing.Size(60, 20);
            this.viewBtn.TabIndex = 2;
            this.viewBtn.Text = "View";
            this.viewBtn.Click += new System.EventHandler(this.OnViewBtnClick);
            // 
            // eventList
            // 
            this.eventList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)); 
            this.eventList.Location = new System.Drawing.Point(2, 24);
            this.eventList.Name = "eventList";
            this.eventList.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.eventList.Size = new System.Drawing.Size(236, 202);
            this.eventList.TabIndex = 1;
            // 
            // SearchView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.currentCountLabel);
            this.Controls.Add(this.countLabel);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.viewBtn);
            this.Controls.Add(this.filterLabel);
            this.Controls.Add(this.filterCombo);
            this.Controls.Add(this.eventList);
            this.Name = "SearchView";
            this.Size = new System.Drawing.Size(240, 250);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Event to be triggered when the view button is pressed to navigate to the item details.
        /// </summary>
        public event ButtonClickedEventHandler ViewBtnPressed;

        /// <summary>
        /// Event to be triggered when the cancel button is pressed to return to the last screen.
        /// </summary>
        public event ButtonClickedEventHandler CancelBtnPressed;

        /// <summary>
        /// Event to be triggered when a column header for the list is selected. 
        /// </summary>
        public event ColumnClickedEventHandler ColumnClicked;

        /// <summary>
        /// Event to be triggered when the filter combo is changed.
        /// </summary>
        public event ComboSelectedIndexChangedEventHandler ComboSelectedIndexChanged;

        #region public functions
        /// <summary>
        /// Get the list control.
        /// </summary>
        /// <returns>The list control.</returns>
        public BindableListviewControl GetListControl()
        {
            return eventList;
        }

        /// <summary>
        /// Get the count label.
        /// </summary>
        /// <returns>The count label.</returns>
        public Label GetCurrentCountLabel()
        {
            return currentCountLabel;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="imageService">Service to manage image resources.</param>
        public SearchView(IImageService imageService)
        {
            InitializeComponent();

            viewBtn.Image = imageService.LargeBtn;
            cancelBtn.Image = imageService.LargeBtn;
        }

        /// <summary>
        /// Get the selected index.
        /// </summary>
        /// <returns>The index of the selected item.</returns>
        public int SelectedIndex
        {
            get
            {
                return eventList.GetSelectedRow();
            }
        }

        /// <summary>
        /// Set the mode, or the type of search results.
        /// </summary>
        /// <param name="mode">The type of search results.</param>
        public void SetMode(ViewMode mode)
        {
            // SetMode adds filter items every time it runs, so calling it more than once on the
            // same view repeats the entries.
            this.mode = mode;

            switch (mode)
            {
                case ViewMode.Events:
                    filterCombo.Items.Add("Incomplete");
                    filterCombo.Items.Add("Completed since sync");
                    filterCombo.Items.Add("Completed");
                    filterCombo.Items.Add("All");

                    filterLabel.Text = "Show Events that are:";
                    // Setting SelectedIndex raises SelectedIndexChanged and so
                    // ComboSelectedIndexChanged. A presenter that subscribes after SetMode misses
                    // this first filter.
                    filterCombo.SelectedIndex = 0;
                    break;

                case ViewMode.Inspections:
                    filterCombo.Items.Add("Incomplete");
                    filterCombo.Items.Add("Completed since sync");
                    filterCombo.Items.Add("Completed");
                    filterCombo.Items.Add("All");

                    filterLabel.Text = "Show Inspections that are:";
                    filterCombo.SelectedIndex = 0;
                    break;

                case ViewMode.InspectionsAll:
                    filterCombo.Items.Add("Incomplete");
                    filterCombo.Items.Add("Completed since sync");
                    filterCombo.Items.Add("Completed");
                    filterCombo.Items.Add("All");

                    filterLabel.Text = "Show Inspections that are:";
                    // Index 3 is "All". The combo is then disabled, so this mode always shows
                    // every inspection.
                    filterCombo.SelectedIndex = 3;
                    filterCombo.Enabled = false;
                    break;
                case ViewMode.WorkOrderList:
                    filterCombo.Items.Add("Open");
                    filterCombo.Items.Add("Closed since sync");
                    filterCombo.Items.Add("Closed");
                    filterCombo.Items.Add("All");

                    filterLabel.Text = "Show Work Orders that are:";
                    filterCombo.SelectedIndex = 0;
                    break;
                default:
                    // Hide the filter combo and give the list control more space.
                    eventList.Height = eventList.Height + (eventList.Top - filterCombo.Top);
                    eventList.Top = filterCombo.Top;
                    filterLabel.Visible = false;
                    filterCombo.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Set the focus on one of the controls based on the search mode.
        /// </summary>
        public void SetInitialFocus()
        {
            // List mode hides the filter combo and InspectionsAll disables it, so those focus the
            // list; every other mode focuses the combo.
            if (mode == ViewMode.List || mode == ViewMode.InspectionsAll)
            {
                eventList.Focus();
            }
            else
            {
                filterCombo.Focus();
            }
        }

        /// <summary>
        /// Method to display the count of the records returned on the search.
        /// </summary>
        /// <param name="count">The number of records.</param>
        public void SetCount(int count)
        {
            currentCountLabel.Text = count.ToString();
        }
        #endregion

        #region private methods
        private void OnViewBtnClick(object sender, System.EventArgs e)
        {
            if (ViewBtnPressed != null)
            {
                // The handler runs on the UI thread, so the wait cursor stays up until navigation
                // returns.
                Cursor.Current = Cursors.WaitCursor;
                ViewBtnPressed();
                Cursor.Current = Cursors.Default;
            }
        }

        private void OnCancelBtnClick(object sender, System.EventArgs e)
        {
            if (CancelBtnPressed != null)
            {
                CancelBtnPressed();
            }
        }

        private void OnFilterComboChanged(object sender, System.EventArgs e)
        {
            // The wait cursor is shown even when no handler is attached.
            Cursor.Current = Cursors.WaitCursor;
            if (ComboSelectedIndexChanged != null)
            {
                ComboSelectedIndexChanged(filterCombo.SelectedIndex);
            }

            Cursor.Current = Cursors.Default;
        }
        #endregion
    }
}
