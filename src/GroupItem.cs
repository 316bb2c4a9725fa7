/*
 * Base for owner-drawn list rows that each carry text, visibility and colours. DrawItem fills the
 * row rectangle and draws the text at a vertical offset chosen by screen resolution. MeasureItem
 * sets the row height the same way. A hidden item reports zero height and draws nothing, so
 * setting Visible is enough to collapse it.
 */
using System.Drawing;

namespace QuateRio.Mobile.Core
{
    public abstract class GroupItem
    {
        #region Fields...
        private string text = string.Empty;
        private bool visible = true;
        private System.Drawing.Color backGroundColor = System.Drawing.Color.White;
        private System.Drawing.Color textColor = System.Drawing.Color.DimGray;
        #endregion

        #region Properties...
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        public System.Drawing.Color BackGroundColor
        {
            get { return backGroundColor; }
            set { backGroundColor = value; }
        }
        public System.Drawing.Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        #endregion

        #region Contructors...
        /// <summary>
        /// Colours start at their field defaults, white background and dim gray text, until a
        /// subclass or caller sets them.
        /// </summary>
        protected GroupItem(string text, bool visible)
        {
            this.text = text;
            this.visible = visible;
        }
        #endregion

        #region Methods...
        /// <summary>
        /// Uses the event's Graphics and Rect; a new brush and font are made and disposed on every
        /// call.
        /// </summary>
        public virtual void DrawItem(DrawItemEventArgs e)
        {
            if (!Visible) return;
            using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(BackGroundColor))
                e.Graphics.FillRectangle(backBrush, e.Rect);
            // The text offset doubles roughly with the row height on high-resolution screens.
            int stringY = Core.MobileApp.IsScreenHiRes() ? 8 : 3;
            using (Font font = new Font("Trebuchet MS", 8f, FontStyle.Regular))
            using (SolidBrush textBrush = new SolidBrush(TextColor))
                e.Graphics.DrawString(Text, font, textBrush, e.Rect.Left + 4, e.Rect.Top + stringY);
        }

        /// <summary>
        /// Rows are 40 pixels high on high-resolution screens and 20 otherwise.
        /// </summary>
        public virtual void MeasureItem(MeasureItemEventArgs e)
        {
            e.ItemHeight = Core.MobileApp.IsScreenHiRes() ? 40 : 20;
            // Zero height keeps a hidden item from taking any space in the list.
            if (!Visible)
                e.ItemHeight = 0;
        }
        #endregion
    }
}
