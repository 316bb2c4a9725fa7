/*
 * Compound date entry made of a DateTextBox for typed text and a narrow DateTimePicker beside it
 * that serves as a pop-up calendar. Picking a value formats it to the mode's pattern and pushes it
 * into the text box and Text. Typing copies the box text to Text and raises DateTextChanged.
 * Either way, the first data binding is written back. The mode is set before InitializeComponent
 * because the text box is built with it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsMobile.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// A mobile version of the WinForms DateTimePicker control.
	/// </summary>
	public class MobileDateCtrl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private DateTextBox dateEdit;
		private DateTimePicker dateCtrl;
		private EventHandler DateHandler;
		private DateTimeMode mode;

        public event EventHandler DateTextChanged;

        /// <summary>Clean up any resources being used.</summary>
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
            this.dateEdit = new DateTextBox(mode);
            this.dateCtrl = new DateTimePicker();
            this.SuspendLayout();
            // 
            // dateEdit
            // 
			this.dateEdit.Font = new Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.dateEdit.Location = new System.Drawing.Point(0, 0);
            this.dateEdit.Name = "dateEdit";
            this.dateEdit.Size = new System.Drawing.Size(42, 18);
            this.dateEdit.TabIndex = 3;
            this.dateEdit.TextChanged += new EventHandler(DateEditTextChanged);
            // 
            // dateCtrl
            // 
			this.dateCtrl.CustomFormat = "' '                    ";
            this.dateCtrl.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.dateCtrl.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateCtrl.Location = new System.Drawing.Point(44, 0);
            this.dateCtrl.Name = "dateCtrl";
            this.dateCtrl.Size = new System.Drawing.Size(13, 19);
            this.dateCtrl.TabIndex = 4;
            this.dateCtrl.TabStop = false;
			this.dateCtrl.GotFocus += new EventHandler(DateGotFocus);
			// 
			// MobileDateCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(dateEdit);
            this.Controls.Add(dateCtrl);
			this.Name = "MobileDateCtrl";
			this.Size = new System.Drawing.Size(57, 19);
            this.ResumeLayout(false);
		}
		#endregion

		public MobileDateCtrl()
		{
			mode = DateTimeMode.Date;
			InitializeComponent();
			DateHandler = new EventHandler(DateChanged);
			dateCtrl.ValueChanged += DateHandler;
		}

		public MobileDateCtrl(DateTimeMode mode)
		{
			this.mode = mode;
			InitializeComponent();
			DateHandler = new EventHandler(DateChanged);
			dateCtrl.ValueChanged += DateHandler;
		}

		/// <summary>
		/// Keeps the picker at the right edge. On a hi-res screen the box is Width-30 and the
		/// picker starts 4 pixels after it; otherwise the box is Width-15 and the gap is 2. For
		/// example, a hi-res Width of 100 gives a 70-wide box and the picker at 74.
		/// </summary>
		public void AdjustSize()
		{
            if (MobileApp.IsScreenHiRes())
            {
                dateEdit.Width = Width - 30;
                dateCtrl.Left = dateEdit.Right + 4;
            }
            else
            {
			    dateEdit.Width = Width - 15;
			    dateCtrl.Left = dateEdit.Right + 2;
            }
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}

			set
			{
				base.Text = value;
				dateEdit.Text = value;
			}
		}

		private void DateGotFocus(object sender, EventArgs e)
		{
			// Detaching the handler lets the picker be synced to the typed text without
			// DateChanged rewriting that text.
			dateCtrl.ValueChanged -= DateHandler;
			if (dateEdit.Text.Length > 0)
			{
				try
				{
					// The text is written month first whatever the device's culture.
					dateCtrl.Value = DateTime.Parse(dateEdit.Text, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					dateCtrl.Value = DateTime.Now;
				}
			}
			else
			{
				dateCtrl.Value = DateTime.Now;
				// DateChanged is called by hand because the handler is detached, so an empty box
				// is filled with today's value at once.
				DateChanged(null, null);
			}
			dateCtrl.ValueChanged += DateHandler;
		}

		/// <summary>
		/// Handles the ValueChanged event in the dateCtrl.  It will 
		/// update the value and fire notification if it needs to.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DateChanged(object sender, EventArgs e)
		{
			string text = "";
			// Each mode writes the format that DateTextBox normalizes its text to.
			switch (mode)
			{
				case DateTimeMode.DateTime:
					DateTime specificDate = dateCtrl.Value;
					// The quoted slashes stay literal whatever the culture's separator, and hh
					// with tt gives a 12-hour clock, so 14:07 shows as 02:07 PM.
					text = specificDate.ToString("MM'/'dd'/'yy hh:mm tt");
					break;
				case DateTimeMode.Date:
					text = dateCtrl.Value.ToString("MM'/'dd'/'yy");
					break;
				case DateTimeMode.Time:
					text = dateCtrl.Value.ToString("hh:mm tt");
					break;
			}
			// When the text differs, this fires DateEditTextChanged, which already copies it to
			// Text, writes the binding and raises DateTextChanged.
			dateEdit.Text = text;
			Text = text;
			  if (this.DataBindings.Count > 0)
			  {
				  this.DataBindings[0].WriteValue();
			  }
		}

		private void DateEditTextChanged(object sender, EventArgs e)
		{
			if (Text.CompareTo(dateEdit.Text) != 0)
			{
				Text = dateEdit.Text;
				if (this.DataBindings.Count > 0)
				{
					this.DataBindings[0].WriteValue();
				}
                if (DateTextChanged != null)
                {
                    DateTextChanged(this, null);
                }
			}
		}
	}
}
