/*
 * Draws a small bordered box showing its Text, centred, in black or in gray when disabled. Setting
 * UnitCategory fills a context menu with that category's units and widens the box to fit the
 * widest one. Pressing the box opens the menu beneath it, and picking an item copies that item's
 * text into Text, which repaints at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuateRio.Mobile.Core
{
	public class UnitControl : Control
	{
		private string unitCategory;

		private Font font;
		private Brush blackBrush;
		private Brush disabledBrush;
		private Pen blackPen;
		private ContextMenu contextMenu1;
		private UnitCategory units;


		public UnitControl()
		{
			Size = new System.Drawing.Size(18, 18);
			font = new Font("Tahoma MS", 7, FontStyle.Regular);
			blackBrush = new SolidBrush(Color.Black);
			blackPen = new Pen(Color.Black);
			disabledBrush = new SolidBrush(Color.Gray);
			
		}

		public string UnitCategory
		{
			get { return unitCategory; }
			set
			{
				// A null or empty category is stored but keeps the previous menu and width.
				unitCategory = value;
				if (unitCategory == null || unitCategory.Length == 0)
				{
					return;
				}
				// LOAD UNITS!
				units = UnitManager.GetUnitList(unitCategory);

				// Widen the control to fit the widest unit
				
				contextMenu1 = new ContextMenu();
				MenuItem menuItem;
				// The bitmap only provides a Graphics object to measure text with, and both are
				// disposed after the loop.
				Bitmap bitmap = new Bitmap(100, 100);
				Graphics g = Graphics.FromImage(bitmap);
				double maxWidth = 18;
				SizeF size;
				double newWidth = 0;

				foreach (string unit in units)
				{
					menuItem = new MenuItem();
					menuItem.Text = unit;
					menuItem.Click += new EventHandler(this.ItemClick);
					size = g.MeasureString(unit, font);
					// The width is the text width plus 8 pixels, never less than 18: a unit
					// measuring 30 px makes the control 38 wide.
					newWidth = size.Width + 8;
					if (newWidth > maxWidth)
						maxWidth = newWidth;
					contextMenu1.MenuItems.Add(menuItem);
				}
				g.Dispose();
				bitmap.Dispose();

				Width = (int)maxWidth;
			}
		}

		private void ItemClick(object sender, EventArgs e)
		{
			MenuItem item;

			item = (MenuItem)sender;
			Text = item.Text;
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
				// Update after Invalidate paints right away instead of waiting for the message
				// queue.
				Invalidate();
				Update();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(blackPen, 0, 0, Width - 1, Height - 1);
			SizeF size = e.Graphics.MeasureString(Text, font);
			if (Enabled)
			{
				e.Graphics.DrawString(Text, font, blackBrush, (this.Width - size.Width) / 2 + 0.75f, (this.Height - size.Height) / 2);
			}
			else
			{
				e.Graphics.DrawString(Text, font, disabledBrush, (this.Width - size.Width) / 2 + 0.75f, (this.Height - size.Height) / 2);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			if (contextMenu1 != null)
			{
				// The menu opens just below the control's bottom edge.
				contextMenu1.Show(this, new Point(0, Height + 1));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
		}
	}
}
