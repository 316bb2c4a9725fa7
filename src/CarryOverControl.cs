using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The narrow toggle left of an input. While pushed, the buddy's value is kept by the
    /// ICarryoverService under BindingClass + Binding and filled into the next new record.
    /// A tap flips it; pushed shows a filled orange bar, released an empty grey frame.
    /// </summary>
    public class CarryOverControl : Control
    {
        private bool pushed = false;
        private Control buddy;
        private string binding = string.Empty;
        private string bindingClass = string.Empty;

        public Control Buddy
        {
            get { return buddy; }
            set { buddy = value; }
        }

        public bool Pushed
        {
            get { return pushed; }
            set
            {
                pushed = value;
                Invalidate();
            }
        }

        public string Binding
        {
            get { return binding; }
            set { binding = value; }
        }

        public string BindingClass
        {
            get { return bindingClass; }
            set { bindingClass = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Pushed = !pushed;
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.Clear(Parent != null ? Parent.BackColor : BackColor);
            if (pushed)
            {
                using (Brush brush = new SolidBrush(Color.DarkOrange))
                    e.Graphics.FillRectangle(brush, rect);
            }
            using (Pen pen = new Pen(pushed ? Color.DarkOrange : Color.Gray))
                e.Graphics.DrawRectangle(pen, rect);
            base.OnPaint(e);
        }
    }
}
