/*
 * Compound input pairing a DoubleTextBox for the amount with a UnitControl for the unit, whose
 * category is set at construction. Its Text joins the two parts with one space, such as "12 ft",
 * or is empty when both parts are empty. Setting Text splits the value at its first space and
 * sends the parts back to the two controls. When either child is validated and a binding exists,
 * the combined text is written to the first binding.
 */
using System;
using System.Windows.Forms;
using Csla;

namespace QuateRio.Mobile.Core
{
	public class QuantityControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private DoubleTextBox textBox;
		private UnitControl unitControl;

		public QuantityControl(string unitCategory)
			: base()
		{
			this.InitializeComponent();
			this.unitControl.UnitCategory = unitCategory;
			this.textBox.Validated += new System.EventHandler(textBox_Validated);
			this.unitControl.Validated += new System.EventHandler(unitControl_Validated);
		}

		/// <summary>
		/// Adjusts the size based on available space for the width.  This is 
		/// necessary when viewing the control on desktop.
		/// <remarks>This method should <b>only</b> be called by the design view.
		/// </summary>
		public void AdjustSize()
		{
			// The unit control keeps its own width at the right, and the text box takes the rest
			// minus a 2-pixel gap. For example, Width 50 with an 18-wide unit gives a 30-wide box
			// and the unit at 32.
			this.textBox.Width = this.Width - (this.unitControl.Width + 2);
			this.unitControl.Left = this.textBox.Right + 2;
		}

		private void unitControl_Validated(object sender, System.EventArgs e)
		{
			if (this.DataBindings.Count > 0)
			{
				if (textBox.Text.Length > 0 || unitControl.Text.Length > 0)
				{
					this.Text = this.textBox.Text + " " + this.unitControl.Text;
				}
				else
				{
					this.Text = "";
				}
				this.DataBindings[0].WriteValue();
			}
		}

		private void textBox_Validated(object sender, System.EventArgs e)
		{
			if (this.DataBindings.Count > 0)
			{
				if (textBox.Text.Length > 0 || unitControl.Text.Length > 0)
				{
					this.Text = this.textBox.Text + " " + this.unitControl.Text;
				}
				else
				{
					this.Text = "";
				}
				this.DataBindings[0].WriteValue();
			}
		}

		//splits a "quantity unit" value into its quantity and unit parts
		private void ParseQuantity(string value, ref string quantity, ref string unit)
		{
			// Only the first space splits the value. "3.5 sq ft" gives quantity "3.5" and unit "sq
			// ft"; " ft" gives an empty quantity, "12 " gives an empty unit, and text with no
			// space clears both.
			int indx = value.IndexOf(" ");
			if (indx > -1)
			{
				if (indx > 0)
				{
					quantity = value.Substring(0, indx);
				}
				else
				{
					quantity = "";
				}
				if (indx < (value.Length - 1))
				{
					unit = value.Substring(indx + 1);
				}
				else
				{
					unit = "";
				}
			}
			else
			{
				quantity = "";
				unit = "";
			}
		}

		public override string Text
		{
			get
			{
				if (textBox.Text.Length > 0 || unitControl.Text.Length > 0)
				{
					return textBox.Text + " " + unitControl.Text;
				}
				else
				{
					return "";
				}
			}
			set
			{
				base.Text = value;
				string quantity = "";
				string unit = "";
				ParseQuantity(value, ref quantity, ref unit);
				textBox.Text = quantity;
				unitControl.Text = unit;
			}
		}

		private void unitControl1_Click(object sender, EventArgs e)
		{

		}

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

		private void InitializeComponent()
		{
			this.unitControl = new UnitControl();
			this.textBox = new DoubleTextBox();
			this.SuspendLayout();
			// 
			// unitControl
			// 
			this.unitControl.BackColor = System.Drawing.Color.White;
			this.unitControl.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.unitControl.Location = new System.Drawing.Point(32, 0);
			this.unitControl.Name = "unitControl";
			this.unitControl.Size = new System.Drawing.Size(18, 18);
			this.unitControl.TabIndex = 1;
			this.unitControl.Text = "ft";
			this.unitControl.Click += new System.EventHandler(this.unitControl1_Click);
			// 
			// textBox
			// 
			this.textBox.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(30, 18);
			this.textBox.TabIndex = 0;
			// 
			// QuantityControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.unitControl);
			this.Controls.Add(this.textBox);
			this.Name = "QuantityControl";
			this.Size = new System.Drawing.Size(50, 18);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
