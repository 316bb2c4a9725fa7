/*
 * Lets the user pick a value from a filtered list: a filter box with Show All, the bound grid, a
 * record count, and OK and Cancel. Typing in the filter raises FilterEditChanged with the new
 * text, unless the text was written through the Filter property; the buttons raise parameterless
 * events. The presenter drives the grid through GetGrid, sets the count, enables or disables OK,
 * and reads the pick through SelectedItem.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The list is filled by BindableListviewPresenter; the picked value is the selected row's
    /// first bound column (the column the filter matches on).
    /// </summary>
    public class LookupSearchView : UserControl, ILookupSearchView
    {
        private System.ComponentModel.IContainer components = null;
        private Label filterLabel;
        private MobileTextbox filterEdit;
        private ImageButton showAllBtn;
        /// <summary>
        /// Protected so a derived view can resize it, as the attachment view shrinks it to make
        /// room for its picture.
        /// </summary>
        protected BindableListviewControl grid;
        private Label countLabel;
        private Label currentCountLabel;
        private ImageButton okBtn;
        private ImageButton cancelBtn;
        // Set while the presenter writes the filter, so that write is not echoed back as a change.
        private bool settingFilter;

        public event TextboxChangedEventHandler FilterEditChanged;
        public event ButtonClickedEventHandler ShowAllBtnPressed;
        public event ButtonClickedEventHandler OkBtnPressed;
        public event ButtonClickedEventHandler CancelBtnPressed;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Filter row along the top, grid stretching from y 24 down to the bottom row at 229; the
        /// anchors keep that split when the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.filterLabel = new Label();
            this.filterEdit = new MobileTextbox();
            this.showAllBtn = new ImageButton();
            this.grid = new BindableListviewControl();
            this.countLabel = new Label();
            this.currentCountLabel = new Label();
            this.okBtn = new ImageButton();
            this.cancelBtn = new ImageButton();
            this.SuspendLayout();
            // 
            // filterLabel
            // 
            this.filterLabel.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.filterLabel.Location = new Point(2, 5);
            this.filterLabel.Size = new Size(30, 14);
            this.filterLabel.Text = "Filter:";
            // 
            // filterEdit
            // 
            this.filterEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.filterEdit.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.filterEdit.Location = new Point(34, 2);
            this.filterEdit.Size = new Size(142, 19);
            this.filterEdit.TabIndex = 0;
            this.filterEdit.TextChanged += new EventHandler(this.OnFilterTextChanged);
            // 
            // showAllBtn
            // 
            this.showAllBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.showAllBtn.BackColor = SystemColors.Control;
            this.showAllBtn.Location = new Point(180, 2);
            this.showAllBtn.Size = new Size(58, 18);
            this.showAllBtn.TabIndex = 1;
            this.showAllBtn.Text = "Show All";
            this.showAllBtn.Click += new EventHandler(this.OnShowAllBtnClick);
            // 
            // grid
            // 
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.grid.Location = new Point(2, 24);
            this.grid.Name = "grid";
            this.grid.Size = new Size(236, 202);
            this.grid.TabIndex = 2;
            // 
            // countLabel, currentCountLabel
            // 
            this.countLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.countLabel.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.countLabel.Location = new Point(4, 229);
            this.countLabel.Size = new Size(32, 14);
            this.countLabel.Text = "Count:";
            this.currentCountLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.currentCountLabel.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.currentCountLabel.Location = new Point(40, 229);
            this.currentCountLabel.Size = new Size(40, 14);
            // 
            // okBtn
            // 
            this.okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okBtn.BackColor = SystemColors.Control;
            this.okBtn.Location = new Point(120, 229);
            this.okBtn.Size = new Size(60, 20);
            this.okBtn.TabIndex = 3;
            this.okBtn.Text = "OK";
            this.okBtn.Click += new EventHandler(this.OnOkBtnClick);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelBtn.BackColor = SystemColors.Control;
            this.cancelBtn.Location = new Point(180, 229);
            this.cancelBtn.Size = new Size(60, 20);
            this.cancelBtn.TabIndex = 4;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.Click += new EventHandler(this.OnCancelBtnClick);
            // 
            // LookupSearchView
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.filterLabel);
            this.Controls.Add(this.filterEdit);
            this.Controls.Add(this.showAllBtn);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.countLabel);
            this.Controls.Add(this.currentCountLabel);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Name = "LookupSearchView";
            this.Size = new Size(240, 250);
            this.ResumeLayout(false);
        }

        public LookupSearchView(IImageService imageService)
        {
            InitializeComponent();

            showAllBtn.Image = imageService.SmallBtn;
            okBtn.Image = imageService.LargeBtn;
            // OK alone gets a disabled image, since it is the only button SetOKBtnState turns off.
            okBtn.DisabledImage = imageService.LargeBtnDisabled;
            cancelBtn.Image = imageService.LargeBtn;
        }

        public void FilterEditSetFocus()
        {
            filterEdit.Focus();
            // Puts the caret after the existing text.
            filterEdit.SelectionStart = filterEdit.Text.Length;
        }

        public void ListSetFocus()
        {
            grid.Focus();
        }

        public string Filter
        {
            get { return filterEdit.Text; }
            set
            {
                // Setting Text can raise TextChanged during the assignment; the flag makes
                // OnFilterTextChanged stay silent for it.
                settingFilter = true;
                filterEdit.Text = value;
                settingFilter = false;
            }
        }

        /// <summary>
        /// The selected row's value in the first bound column, or "" when nothing is selected.
        /// </summary>
        public string SelectedItem
        {
            get
            {
                // No selection (index below 0) or no column bindings gives "" without reading the
                // grid.
                if (grid.GetSelectedRow() < 0 || grid.ColumnBindings == null || grid.ColumnBindings.Count == 0)
                {
                    return "";
                }
                return grid.GetSelectedItem(grid.ColumnBindings[0]);
            }
        }

        public IBindableListviewControl GetGrid()
        {
            return grid;
        }

        public void SetOKBtnState(bool enable)
        {
            okBtn.Enabled = enable;
        }

        public void SetRecordCount(int count)
        {
            currentCountLabel.Text = count.ToString();
        }

        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            // Skipped during the Filter setter, and when no one subscribed.
            if (!settingFilter && FilterEditChanged != null)
            {
                FilterEditChanged(filterEdit.Text);
            }
        }

        private void OnShowAllBtnClick(object sender, EventArgs e)
        {
            if (ShowAllBtnPressed != null)
            {
                ShowAllBtnPressed();
            }
        }

        private void OnOkBtnClick(object sender, EventArgs e)
        {
            if (OkBtnPressed != null)
            {
                OkBtnPressed();
            }
        }

        private void OnCancelBtnClick(object sender, EventArgs e)
        {
            if (CancelBtnPressed != null)
            {
                CancelBtnPressed();
            }
        }
    }
}
