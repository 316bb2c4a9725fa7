/*
 * Draws a list of collapsible sections and their rows itself, with its own vertical scroll bar.
 * Every paint, scroll update and tap flattens the model into display order and asks each item for
 * its height, so no position is cached: an item's top is the sum of the heights before it minus
 * the scroll value. Items that report zero height take no space and can be neither drawn nor
 * tapped. A tap either toggles a section and recomputes the scroll range, or selects a row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Owner-drawn list of sections and their rows; each item measures and draws itself. Tapping a
    /// section header expands or collapses it (with AllowMultiExpand off, expanding one collapses
    /// the others); tapping a row selects it and calls its Select.
    /// </summary>
    public class GroupListControl : Control
    {
        /// <summary>
        /// Starts empty so painting and tapping work before AttachModel is called.
        /// </summary>
        private List<SectionItem> model = new List<SectionItem>();
        private bool allowMultiExpand = true;
        /// <summary>
        /// Only ever set to a row item; cleared when a new model is attached.
        /// </summary>
        private GroupItem selectedItem = null;
        private VScrollBar scrollBar = new VScrollBar();
        // Kept apart from scrollBar.Visible, which reads false until the form is shown.
        private bool showScrollBar = false;

        public GroupListControl()
        {
            BackColor = Color.White;
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Visible = false;
            // Painting reads the offset from Value, so any scroll needs a repaint.
            scrollBar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(scrollBar);
        }

        public bool AllowMultiExpand
        {
            get { return allowMultiExpand; }
            set { allowMultiExpand = value; }
        }

        public void AttachModel(List<SectionItem> model)
        {
            // A null model becomes an empty list so the item walks never iterate null.
            this.model = (model != null) ? model : new List<SectionItem>();
            selectedItem = null;
            // A new model starts at the top.
            scrollBar.Value = 0;
            UpdateScrollBar();
            Invalidate();
        }

        public GroupItem GetSelectedItem()
        {
            return selectedItem;
        }

        /// <summary>
        /// The items in display order: each section followed by its rows.
        /// </summary>
        private List<GroupItem> GetItems()
        {
            List<GroupItem> items = new List<GroupItem>();
            foreach (SectionItem section in model)
            {
                items.Add(section);
                foreach (RowItem row in section.Rows)
                    items.Add(row);
            }
            return items;
        }

        private int GetItemHeight(Graphics g, GroupItem item, int index)
        {
            MeasureItemEventArgs e = new MeasureItemEventArgs(g, index, ClientSize.Width);
            item.MeasureItem(e);
            return e.ItemHeight;
        }

        /// <summary>
        /// Example: items totalling 500 pixels in a 250-high client show the bar with Maximum 500
        /// and LargeChange 250; a Value of 300 is pulled back to 250 so the view does not sit past
        /// the last item.
        /// </summary>
        private void UpdateScrollBar()
        {
            int total = 0;
            using (Graphics g = CreateGraphics())
            {
                List<GroupItem> items = GetItems();
                for (int i = 0; i < items.Count; i++)
                    total += GetItemHeight(g, items[i], i);
            }
            showScrollBar = total > ClientSize.Height;
            scrollBar.Visible = showScrollBar;
            scrollBar.Maximum = total;
            // At least 1, so a control with zero height still gets a positive page size.
            scrollBar.LargeChange = System.Math.Max(1, ClientSize.Height);
            scrollBar.SmallChange = MobileApp.IsScreenHiRes() ? 40 : 20;
            if (!showScrollBar)
                scrollBar.Value = 0;
            else if (scrollBar.Value > total - scrollBar.LargeChange)
                scrollBar.Value = System.Math.Max(0, total - scrollBar.LargeChange);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Items are drawn narrower while the bar shows, so none is painted under it.
            int width = ClientSize.Width - (showScrollBar ? scrollBar.Width : 0);
            e.Graphics.Clear(BackColor);
            int y = -scrollBar.Value;
            List<GroupItem> items = GetItems();
            // Stops at the first item starting below the bottom edge; items wholly above the top
            // (y + height <= 0) are skipped but still advance y.
            for (int i = 0; i < items.Count && y < ClientSize.Height; i++)
            {
                int height = GetItemHeight(e.Graphics, items[i], i);
                if (height > 0 && y + height > 0)
                {
                    DrawItemState state = (items[i] == selectedItem) ? DrawItemState.Selected : DrawItemState.None;
                    items[i].DrawItem(new DrawItemEventArgs(e.Graphics, Font, new Rectangle(0, y, width, height), i, state, BackColor));
                }
                y += height;
            }
            base.OnPaint(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Focus();
            GroupItem item = null;
            // Same walk and offsets as OnPaint, so the item hit is the one drawn under the tap.
            int y = -scrollBar.Value;
            using (Graphics g = CreateGraphics())
            {
                List<GroupItem> items = GetItems();
                for (int i = 0; i < items.Count && item == null; i++)
                {
                    int height = GetItemHeight(g, items[i], i);
                    if (height > 0 && e.Y >= y && e.Y < y + height)
                        item = items[i];
                    y += height;
                }
            }

            if (item is SectionItem)
            {
                SectionItem section = (SectionItem)item;
                // Before expanding with multi-expand off, every section is collapsed, this one
                // included, so the toggle below leaves it the only one open.
                if (!section.IsExpanded && !allowMultiExpand)
                {
                    foreach (SectionItem other in model)
                        other.Expand(false);
                }
                section.ToggleExpand();
                UpdateScrollBar();
                Invalidate();
            }
            else if (item is RowItem)
            {
                selectedItem = item;
                // Repaints at once so the highlight shows before Select runs.
                Refresh();
                ((RowItem)item).Select();
            }
        }
    }
}
