/*
 * A route search screen that turns its controls' events into the simple events the presenter
 * listens to, and shows whatever rows the presenter passes in. The presenter writes through
 * UpdateList, Route and SetRouteState, and reads back through Route and SelectedIndex. Cells come
 * from reflection on property names, so any row type works. A flag keeps the presenter's own
 * writes to the route box from being reported back as typing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Shows the rows given to UpdateList in that order; a column click only asks the presenter
    /// to sort, so SelectedIndex always indexes the list last given.
    /// </summary>
    public class SupportSearchView : UserControl, ISupportSearchView
    {
        // The row properties shown, one per column.
        private static readonly string[] columnProperties = { "SupportID", "STREETNAME", "SignCount" };

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Kept so SetRouteState can swap the route button's image later.
        /// </summary>
        private IImageService imageService;
        private Label routeLabel;
        private MobileTextbox routeEdit;
        private ImageButton routeBtn;
        private ListView supportList;
        private ImageButton selectBtn;
        private ImageButton closeBtn;
        // Set while the presenter writes the route, so that write is not echoed back as a change.
        private bool settingRoute;

        /// <summary>
        /// The button events carry no data; the presenter reads SelectedIndex or Route when it
        /// needs them.
        /// </summary>
        public event ButtonClickedEventHandler CloseBtnPressed;
        public event ColumnClickedEventHandler ColumnClicked;
        public event ButtonClickedEventHandler SelectBtnPressed;
        public event ButtonClickedEventHandler RouteBtnPressed;
        public event TextboxChangedEventHandler RouteTextChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed positions fill a 240 by 250 surface. The anchors widen the route box and the list
        /// with the control and keep the buttons on the right and bottom edges. ItemActivate shares
        /// the Select handler, so activating a row acts like pressing Select.
        /// </summary>
        private void InitializeComponent()
        {
            this.routeLabel = new Label();
            this.routeEdit = new MobileTextbox();
            this.routeBtn = new ImageButton();
            this.supportList = new ListView();
            this.selectBtn = new ImageButton();
            this.closeBtn = new ImageButton();
            this.SuspendLayout();
            // 
            // routeLabel
            // 
            this.routeLabel.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.routeLabel.Location = new Point(2, 5);
            this.routeLabel.Size = new Size(32, 14);
            this.routeLabel.Text = "Route:";
            // 
            // routeEdit
            // 
            this.routeEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.routeEdit.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.routeEdit.Location = new Point(36, 2);
            this.routeEdit.Size = new Size(178, 19);
            this.routeEdit.TabIndex = 0;
            this.routeEdit.TextChanged += new EventHandler(this.OnRouteTextChanged);
            // 
            // routeBtn (exact match on / off)
            // 
            this.routeBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.routeBtn.BackColor = Color.White;
            this.routeBtn.Location = new Point(217, 1);
            this.routeBtn.Size = new Size(21, 21);
            this.routeBtn.TabIndex = 1;
            this.routeBtn.Click += new EventHandler(this.OnRouteBtnClick);
            // 
            // supportList
            // 
            this.supportList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.supportList.Columns.Add("Support", 70, HorizontalAlignment.Left);
            this.supportList.Columns.Add("Route", 118, HorizontalAlignment.Left);
            this.supportList.Columns.Add("Signs", 40, HorizontalAlignment.Right);
            this.supportList.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.supportList.FullRowSelect = true;
            this.supportList.HideSelection = false;
            this.supportList.Location = new Point(2, 24);
            this.supportList.MultiSelect = false;
            this.supportList.Size = new Size(236, 202);
            this.supportList.TabIndex = 2;
            this.supportList.View = View.Details;
            this.supportList.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
            this.supportList.ItemActivate += new EventHandler(this.OnSelectBtnClick);
            // 
            // selectBtn
            // 
            this.selectBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.selectBtn.BackColor = SystemColors.Control;
            this.selectBtn.Location = new Point(120, 229);
            this.selectBtn.Size = new Size(60, 20);
            this.selectBtn.TabIndex = 3;
            this.selectBtn.Text = "Select";
            this.selectBtn.Click += new EventHandler(this.OnSelectBtnClick);
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeBtn.BackColor = SystemColors.Control;
            this.closeBtn.Location = new Point(180, 229);
            this.closeBtn.Size = new Size(60, 20);
            this.closeBtn.TabIndex = 4;
            this.closeBtn.Text = "Close";
            this.closeBtn.Click += new EventHandler(this.OnCloseBtnClick);
            // 
            // SupportSearchView
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.routeLabel);
            this.Controls.Add(this.routeEdit);
            this.Controls.Add(this.routeBtn);
            this.Controls.Add(this.supportList);
            this.Controls.Add(this.selectBtn);
            this.Controls.Add(this.closeBtn);
            this.Name = "SupportSearchView";
            this.Size = new Size(240, 250);
            this.ResumeLayout(false);
        }

        public SupportSearchView(IImageService imageService)
        {
            // Must run first: the buttons whose images are set below do not exist until it has
            // run.
            InitializeComponent();

            this.imageService = imageService;
            routeBtn.Image = imageService.Search;
            selectBtn.Image = imageService.LargeBtn;
            closeBtn.Image = imageService.LargeBtn;
        }

        public void SetInitialFocus()
        {
            // With rows shown, focus goes to the list so Select works at once; otherwise it goes
            // to the route box for typing.
            if (supportList.Items.Count > 0)
            {
                supportList.Focus();
            }
            else
            {
                routeEdit.Focus();
            }
        }

        /// <summary>
        /// Shows each row's SupportID, STREETNAME and SignCount; the first row is selected.
        /// </summary>
        public void UpdateList(IList list)
        {
            // BeginUpdate and EndUpdate hold off redrawing while the list is cleared and refilled.
            supportList.BeginUpdate();
            supportList.Items.Clear();
            foreach (object row in list)
            {
                string[] texts = new string[columnProperties.Length];
                for (int i = 0; i < columnProperties.Length; i++)
                {
                    // Looked up on each row's runtime type. A missing property or a null value
                    // gives an empty cell, so a row without SignCount shows "" under Signs.
                    PropertyInfo prop = row.GetType().GetProperty(columnProperties[i]);
                    object value = (prop == null) ? null : prop.GetValue(row, null);
                    texts[i] = (value == null) ? "" : value.ToString();
                }
                supportList.Items.Add(new ListViewItem(texts));
            }
            // Selecting the first row makes SelectedIndex 0 after any refill that has rows, so
            // Select works without a tap.
            if (supportList.Items.Count > 0)
            {
                supportList.Items[0].Selected = true;
                supportList.Items[0].Focused = true;
            }
            supportList.EndUpdate();
        }

        public int SelectedIndex
        {
            // MultiSelect is off, so there is at most one index; -1 means nothing is selected.
            get { return supportList.SelectedIndices.Count > 0 ? supportList.SelectedIndices[0] : -1; }
        }

        /// <summary>
        /// The route button shows the match image while routes must match exactly.
        /// </summary>
        public void SetRouteState(bool exact)
        {
            routeBtn.Image = exact ? imageService.SearchMatch : imageService.Search;
        }

        public string Route
        {
            get { return routeEdit.Text; }
            set
            {
                settingRoute = true;
                // TextChanged fires during this assignment while the flag is set, so
                // OnRouteTextChanged sends nothing.
                routeEdit.Text = value;
                settingRoute = false;
            }
        }

        private void OnRouteTextChanged(object sender, EventArgs e)
        {
            if (!settingRoute && RouteTextChanged != null)
            {
                // Sends the whole current text on every change the user makes, not just the typed
                // character.
                RouteTextChanged(routeEdit.Text);
            }
        }

        private void OnRouteBtnClick(object sender, EventArgs e)
        {
            if (RouteBtnPressed != null)
            {
                RouteBtnPressed();
            }
        }

        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (ColumnClicked != null)
            {
                // e.Column is the zero-based column, in the same order as columnProperties.
                ColumnClicked(e.Column);
            }
        }

        private void OnSelectBtnClick(object sender, EventArgs e)
        {
            // Reached both from the Select button and from activating a list row.
            if (SelectBtnPressed != null)
            {
                SelectBtnPressed();
            }
        }

        private void OnCloseBtnClick(object sender, EventArgs e)
        {
            if (CloseBtnPressed != null)
            {
                CloseBtnPressed();
            }
        }
    }
}
