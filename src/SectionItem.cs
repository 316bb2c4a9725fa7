/*
 * Header row of a collapsible group, drawn white on black with a marker showing whether its rows
 * are shown. Expand and ToggleExpand set the expanded flag and the Visible flag of every row
 * together. Because GroupItem gives hidden items zero height and skips drawing them, this
 * collapses or reveals the section's rows in the list.
 */
using System.Drawing;
using System.Collections.Generic;


namespace QuateRio.Mobile.Core
{
    public class SectionItem : GroupItem
    {
        #region Fields...
        /// <summary>
        /// Rows belong to this section; the setter swaps the whole list without changing any row's
        /// visibility.
        /// </summary>
        private List<RowItem> rows = new List<RowItem>();
        private bool isExpanded = true;
        #endregion

        #region Properties...
        public List<RowItem> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
        /// <summary>
        /// Setting this directly changes only the marker; use Expand to hide or show the rows as
        /// well.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; }
        }
        #endregion

        #region Contructors...
        public SectionItem(string text) : base(text, true)
        {
            BackGroundColor = Color.Black;
            TextColor = Color.White;
        }
        #endregion

        #region Methods...
        public override void DrawItem(DrawItemEventArgs e)
        {
            if (!Visible) return;
            // Moving the top down one pixel and shrinking the height leaves a one-pixel line above
            // each header unpainted.
            Rectangle newRect = e.Rect;
            Color tColor = TextColor;
            newRect.Y += 1;
            newRect.Height -= 1;
            string text = "";
            // "v" marks an expanded section and ">" a collapsed one.
            if (IsExpanded)
                text = "v  " + Text;
            else
                text = ">  " + Text; 
            // Only the text colour changes for the selected header; the background stays the same.
            if (e.State == DrawItemState.Selected)
                tColor = Color.DarkOrange;
            int stringY = Core.MobileApp.IsScreenHiRes() ? 8 : 3;
            using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(BackGroundColor))
                e.Graphics.FillRectangle(backBrush, newRect);
            using (Font font = new Font("Trebuchet MS", 8f, FontStyle.Regular))
            using (SolidBrush textBrush = new SolidBrush(tColor))
                e.Graphics.DrawString(text, font, textBrush, e.Rect.Left + 4, e.Rect.Top + stringY);
        }

        /// <summary>
        /// Every row in the list gets the same visibility, even rows hidden earlier for other
        /// reasons.
        /// </summary>
        public void Expand(bool expand)
        {
            this.isExpanded = expand;
            foreach (RowItem row in rows)
                row.Visible = expand;
        }

        public void ToggleExpand()
        {
            Expand(!isExpanded);
        }
        #endregion
    }
}
