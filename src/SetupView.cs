using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Settings screen. Close saves (the presenter validates first), Cancel leaves without saving.
    /// </summary>
    public class SetupView : UserControl, ISetupView
    {
        private System.ComponentModel.IContainer components = null;
        private MobileTextbox serverEdit;
        private MobileTextbox attachEdit;
        private MobileTextbox basemapEdit;
        private CheckBox formsOnlyCheck;
        private ComboBox intervalCombo;
        private ComboBox startCombo;
        private ComboBox endCombo;
        private ImageButton cleanBtn;
        private ImageButton clearBtn;
        private ImageButton closeBtn;
        private ImageButton cancelBtn;

        public event ButtonClickedEventHandler CloseBtnPressed;
        public event ButtonClickedEventHandler CancelBtnPressed;
        public event ButtonClickedEventHandler CleanBtnPressed;
        public event ButtonClickedEventHandler ClearBtnPressed;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All labels share the 14-pixel height; they are added to Controls but not kept in fields.
        /// </summary>
        private Label AddLabel(string text, int x, int y, int width)
        {
            Label label = new Label();
            label.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            label.Location = new Point(x, y);
            label.Size = new Size(width, 14);
            label.Text = text;
            Controls.Add(label);
            return label;
        }

        private MobileTextbox AddEdit(int y, int tabIndex)
        {
            MobileTextbox edit = new MobileTextbox();
            edit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            edit.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            edit.Location = new Point(2, y);
            edit.Size = new Size(236, 19);
            edit.TabIndex = tabIndex;
            Controls.Add(edit);
            return edit;
        }

        private ComboBox AddCombo(int x, int tabIndex)
        {
            ComboBox combo = new ComboBox();
            // DropDownList allows no typed text, so the selected index is the only value.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            // All three combos share one row at y 140, below their labels at 126.
            combo.Location = new Point(x, 140);
            combo.Size = new Size(76, 19);
            combo.TabIndex = tabIndex;
            Controls.Add(combo);
            return combo;
        }

        private ImageButton AddButton(string text, int x, int y, AnchorStyles anchor, int tabIndex, EventHandler click)
        {
            ImageButton button = new ImageButton();
            button.Anchor = anchor;
            button.BackColor = SystemColors.Control;
            button.Location = new Point(x, y);
            button.Size = new Size(60, 20);
            button.TabIndex = tabIndex;
            button.Text = text;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Each Add helper also adds its control to Controls. Tab order follows the TabIndex values
        /// passed, 0 to 10. The start and end lists hold one item per hour in order, so an item's
        /// index is its hour, 0 to 23.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            AddLabel("Mobile Server:", 2, 2, 200);
            this.serverEdit = AddEdit(16, 0);
            AddLabel("Device Attachment Directory:", 2, 37, 200);
            this.attachEdit = AddEdit(51, 1);
            AddLabel("Device Basemap Directory:", 2, 72, 200);
            this.basemapEdit = AddEdit(86, 2);

            this.formsOnlyCheck = new CheckBox();
            this.formsOnlyCheck.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.formsOnlyCheck.Location = new Point(2, 107);
            this.formsOnlyCheck.Size = new Size(200, 18);
            this.formsOnlyCheck.TabIndex = 3;
            this.formsOnlyCheck.Text = "Sync forms only";
            this.Controls.Add(this.formsOnlyCheck);

            // Time list: interval index 0/1/2 = 5/10/15 minutes; start and end are hours, where
            // an end of 0 means the whole day (MobileTimeCtrl).
            AddLabel("Time interval:", 2, 126, 76);
            AddLabel("Start:", 82, 126, 76);
            AddLabel("End:", 162, 126, 76);
            this.intervalCombo = AddCombo(2, 4);
            this.intervalCombo.Items.AddRange(new object[] { "5 minutes", "10 minutes", "15 minutes" });
            this.startCombo = AddCombo(82, 5);
            this.endCombo = AddCombo(162, 6);
            for (int hour = 0; hour < 24; hour++)
            {
                string text = new DateTime(2012, 1, 1, hour, 0, 0).ToString("h tt");
                this.startCombo.Items.Add(text);
                this.endCombo.Items.Add(text);
            }

            this.cleanBtn = AddButton("Clean", 2, 170, AnchorStyles.Top | AnchorStyles.Left, 7, new EventHandler(OnCleanBtnClick));
            this.clearBtn = AddButton("Clear", 64, 170, AnchorStyles.Top | AnchorStyles.Left, 8, new EventHandler(OnClearBtnClick));
            this.closeBtn = AddButton("OK", 120, 229, AnchorStyles.Bottom | AnchorStyles.Right, 9, new EventHandler(OnCloseBtnClick));
            this.cancelBtn = AddButton("Cancel", 180, 229, AnchorStyles.Bottom | AnchorStyles.Right, 10, new EventHandler(OnCancelBtnClick));

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Name = "SetupView";
            this.Size = new Size(240, 250);
            this.ResumeLayout(false);
        }

        public SetupView(IImageService imageService)
        {
            InitializeComponent();

            cleanBtn.Image = imageService.LargeBtn;
            clearBtn.Image = imageService.LargeBtn;
            closeBtn.Image = imageService.LargeBtn;
            cancelBtn.Image = imageService.LargeBtn;
        }

        public string MobileServer
        {
            get { return serverEdit.Text; }
            set { serverEdit.Text = value; }
        }

        public string AttachmentSavePath
        {
            get { return attachEdit.Text; }
            set { attachEdit.Text = value; }
        }

        public string BaseMapDirPath
        {
            get { return basemapEdit.Text; }
            set { basemapEdit.Text = value; }
        }

        public bool SyncFormsOnly
        {
            get { return formsOnlyCheck.Checked; }
            set { formsOnlyCheck.Checked = value; }
        }

        public int TimeCtrlInterval
        {
            // Unlike start and end, this is not clamped, so with nothing selected it reads -1.
            get { return intervalCombo.SelectedIndex; }
            // ComboBox throws ArgumentOutOfRangeException for an index outside 0 to 2, except -1,
            // which clears the selection.
            set { intervalCombo.SelectedIndex = value; }
        }

        public int TimeCtrlStart
        {
            // With nothing selected the start reads as 0, the midnight item.
            get { return Math.Max(startCombo.SelectedIndex, 0); }
            set { startCombo.SelectedIndex = value; }
        }

        public int TimeCtrlEnd
        {
            // With nothing selected the end reads as 0, which as an end means the whole day.
            get { return Math.Max(endCombo.SelectedIndex, 0); }
            set { endCombo.SelectedIndex = value; }
        }

        private void OnCloseBtnClick(object sender, EventArgs e)
        {
            if (CloseBtnPressed != null)
            {
                CloseBtnPressed();
            }
        }

        private void OnCancelBtnClick(object sender, EventArgs e)
        {
            if (CancelBtnPressed != null)
            {
                CancelBtnPressed();
            }
        }

        private void OnCleanBtnClick(object sender, EventArgs e)
        {
            if (CleanBtnPressed != null)
            {
                CleanBtnPressed();
            }
        }

        private void OnClearBtnClick(object sender, EventArgs e)
        {
            if (ClearBtnPressed != null)
            {
                ClearBtnPressed();
            }
        }
    }
}
