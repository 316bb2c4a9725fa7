/*
 * Shows GPS readings as twelve rows, each a bold caption label beside a value label, with Select
 * and Close buttons below. Update writes the twelve values by position, the two Show methods hide
 * or show the X, Y and accuracy rows, and ChangeLabels renames two captions. Each button click
 * becomes a parameterless event for whoever subscribed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One caption and one value label per row, in the order of IGPSView.Update's arguments.
    /// </summary>
    public class GPSView : UserControl, IGPSView
    {
        /// <summary>
        /// Indexes into captions and both label arrays; each must equal its caption's position (1
        /// is "Fix Quality:", 9 is "X:", 11 is "Est. Accuracy:").
        /// </summary>
        private const int FixQualityRow = 1, FixTypeRow = 2, XRow = 9, YRow = 10, AccuracyRow = 11;
        private static readonly string[] captions = { "Status:", "Fix Quality:", "Fix Type:", "Satellites in View:",
            "Sats in Solution:", "HDOP:", "PDOP:", "Latitude:", "Longitude:", "X:", "Y:", "Est. Accuracy:" };

        private System.ComponentModel.IContainer components = null;
        private Label[] captionLabels = new Label[captions.Length];
        private Label[] valueLabels = new Label[captions.Length];
        private ImageButton selectBtn;
        private ImageButton closeBtn;

        public event ButtonClickedEventHandler SelectBtnPressed;
        public event ButtonClickedEventHandler CloseBtnPressed;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Row i sits at y = 2 + i * 17, so the last row (11) starts at 189, above the buttons at
        /// 229; value labels stretch with the control's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            for (int i = 0; i < captions.Length; i++)
            {
                captionLabels[i] = new Label();
                captionLabels[i].Font = new Font("Tahoma", 7F, FontStyle.Bold);
                captionLabels[i].Location = new Point(2, 2 + i * 17);
                captionLabels[i].Size = new Size(110, 14);
                captionLabels[i].Text = captions[i];
                valueLabels[i] = new Label();
                valueLabels[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                valueLabels[i].Font = new Font("Tahoma", 7F, FontStyle.Regular);
                valueLabels[i].Location = new Point(114, 2 + i * 17);
                valueLabels[i].Size = new Size(124, 14);
                this.Controls.Add(captionLabels[i]);
                this.Controls.Add(valueLabels[i]);
            }

            this.selectBtn = new ImageButton();
            this.selectBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.selectBtn.BackColor = SystemColors.Control;
            this.selectBtn.Location = new Point(120, 229);
            this.selectBtn.Size = new Size(60, 20);
            this.selectBtn.TabIndex = 0;
            this.selectBtn.Text = "Select";
            this.selectBtn.Click += new EventHandler(this.OnSelectBtnClick);

            this.closeBtn = new ImageButton();
            this.closeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeBtn.BackColor = SystemColors.Control;
            this.closeBtn.Location = new Point(180, 229);
            this.closeBtn.Size = new Size(60, 20);
            this.closeBtn.TabIndex = 1;
            this.closeBtn.Text = "Close";
            this.closeBtn.Click += new EventHandler(this.OnCloseBtnClick);

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.selectBtn);
            this.Controls.Add(this.closeBtn);
            this.Name = "GPSView";
            this.Size = new Size(240, 250);
            this.ResumeLayout(false);
        }

        public GPSView(IImageService imageService)
        {
            // Must run first, because the labels and buttons used on the following lines are
            // created there.
            InitializeComponent();

            selectBtn.Image = imageService.LargeBtn;
            closeBtn.Image = imageService.LargeBtn;
            // Hidden until the presenter asks for them.
            ShowXYFields(false);
            ShowEstimatedAccuracy(false);
        }

        public void Update(string status, string fixQuality, string fixType, string satView, string satSolution,
            string hDOP, string pDOP, string lat, string lon, string x, string y, string accuracy)
        {
            // Values go to rows by position, so this order must match captions.
            string[] values = { status, fixQuality, fixType, satView, satSolution, hDOP, pDOP, lat, lon, x, y, accuracy };
            for (int i = 0; i < values.Length; i++)
            {
                valueLabels[i].Text = values[i];
            }
        }

        public void ShowXYFields(bool show)
        {
            foreach (int row in new int[] { XRow, YRow })
            {
                captionLabels[row].Visible = show;
                valueLabels[row].Visible = show;
            }
        }

        public void ShowEstimatedAccuracy(bool show)
        {
            captionLabels[AccuracyRow].Visible = show;
            valueLabels[AccuracyRow].Visible = show;
        }

        public void ChangeLabels(string fixQuality, string fixType)
        {
            captionLabels[FixQualityRow].Text = fixQuality;
            captionLabels[FixTypeRow].Text = fixType;
        }

        private void OnSelectBtnClick(object sender, EventArgs e)
        {
            // With no subscriber the event is null, and calling it would throw.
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
