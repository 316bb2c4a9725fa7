/*
 * Draws a scrolled, owner-drawn grid from an IList by reflection and tracks the selection and the
 * sort arrow, but never reorders the data itself. Setting List, adding or sizing columns, resizing
 * and font changes recompute the scroll bars. OnPaint and the mouse handlers share the scroll bar
 * values: vScroll.Value is the index of the top drawn row, and hScroll.Value is a pixel offset
 * subtracted from every column's x. Taps, arrow keys, SelectRow and the List setter all end in
 * SetSelectedRow, and header taps end in SelectColumn; these are the only places the two events
 * are raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Owner-drawn list with column headers. Each row is an object of List; cell i shows the
    /// property named by ColumnBindings[i] (first letter upper-cased; a missing property shows
    /// "Unknown", null shows "", true shows "X"). A header tap moves the sort arrow (same column:
    /// flip direction, other column: ascending) and raises ColumnClicked; the presenter re-sorts.
    /// A row tap, arrow keys or SelectRow select a row and raise SelectedRowChanged; clearing the
    /// rows raises it with -1.
    /// </summary>
    public class BindableListviewControl : Control, IBindableListviewControl
    {
        public event ColumnClickedEventHandler ColumnClicked;
        public event SelectedIndexChangedHandler SelectedRowChanged;

        /// <summary>
        /// Column widths are in pixels, and their sum decides whether the horizontal bar is needed.
        /// </summary>
        private List<ColumnHeader> columns = new List<ColumnHeader>();
        /// <summary>
        /// Bindings are matched to columns by index; a column with no binding at that index draws
        /// empty cells.
        /// </summary>
        private List<string> columnBindings = new List<string>();
        /// <summary>
        /// May be null, which every member treats as zero rows.
        /// </summary>
        private IList list;
        private int selectedRow = -1;
        /// <summary>
        /// The sort column and direction only drive the header arrow.
        /// </summary>
        private int sortColumn = 0;
        private bool ascending = true;
        /// <summary>
        /// Only DisableSort changes this, and no member sets it back to true.
        /// </summary>
        private bool sortEnabled = true;
        private VScrollBar vScroll = new VScrollBar();
        private HScrollBar hScroll = new HScrollBar();
        // Kept apart from the scroll bars' Visible, which reads false until the form is shown.
        private bool showV = false, showH = false;

        public BindableListviewControl()
        {
            BackColor = Color.White;
            DoubleBuffered = true;
            ResizeRedraw = true;
            vScroll.Visible = false;
            hScroll.Visible = false;
            // Scrolling only changes Value and OnPaint draws from it, so without these handlers
            // the view would not move.
            vScroll.ValueChanged += delegate { Invalidate(); };
            hScroll.ValueChanged += delegate { Invalidate(); };
            Controls.Add(vScroll);
            Controls.Add(hScroll);
        }

        public IList List
        {
            get { return list; }
            set
            {
                list = value;
                // The selection is reset before the scroll bars are recomputed for the new row
                // count. If a row was selected, this raises SelectedRowChanged(-1); if none was,
                // no event is raised.
                SetSelectedRow(-1);
                UpdateScrollBars();
                Invalidate();
            }
        }

        public List<string> ColumnBindings
        {
            get { return columnBindings; }
            set
            {
                // Null is turned into an empty list so GetCellText's Count check always has a list
                // to read.
                columnBindings = (value != null) ? value : new List<string>();
                Invalidate();
            }
        }

        public void DisableSort()
        {
            sortEnabled = false;
            Invalidate();
        }

        public void AddColumn(string header)
        {
            AddColumn(header, 60);
        }

        public void AddColumn(string header, int width)
        {
            ColumnHeader column = new ColumnHeader();
            column.Text = header;
            column.Width = width;
            AddColumn(column);
        }

        public void AddColumn(ColumnHeader columnHeader)
        {
            columns.Add(columnHeader);
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>
        /// Unlike a drawn cell, a missing property gives "" rather than "Unknown", and a bool gives
        /// its ToString text rather than "X".
        /// </summary>
        public string GetSelectedItem(string property)
        {
            if (list == null || selectedRow < 0 || selectedRow >= list.Count)
                return string.Empty;
            PropertyInfo prop = FindProperty(list[selectedRow], property);
            object value = (prop != null) ? prop.GetValue(list[selectedRow], null) : null;
            return (value != null) ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// Columns and bindings are dropped and then the rows, but the sort column and direction
        /// are kept.
        /// </summary>
        public void ClearAll()
        {
            columns.Clear();
            columnBindings = new List<string>();
            ClearRows();
        }

        public void SetColumnWidth(int column, int width)
        {
            if (column < 0 || column >= columns.Count)
                return;
            columns[column].Width = width;
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>
        /// -1 clears the selection; any other out-of-range index is ignored. With 5 rows,
        /// SelectRow(5) does nothing.
        /// </summary>
        public void SelectRow(int row)
        {
            if (row >= -1 && row < GetRowCount())
                SetSelectedRow(row);
        }

        public int GetSelectedRow()
        {
            return selectedRow;
        }

        public int GetRowCount()
        {
            return (list != null) ? list.Count : 0;
        }

        public void ClearRows()
        {
            List = null;
        }

        /// <summary>
        /// Scrolls only when the row lies outside the window, bringing it to the top edge when
        /// above and the bottom edge when below. With 10 rows, 5 visible and Value 0, row 7 gives
        /// Value = min(7-5+1, 10-5) = 3, so rows 3 to 7 show.
        /// </summary>
        public void EnsureVisible(int row)
        {
            if (row < 0 || row >= GetRowCount())
                return;
            int visibleRows = GetVisibleRows();
            if (row < vScroll.Value)
                vScroll.Value = row;
            else if (row >= vScroll.Value + visibleRows)
                vScroll.Value = Math.Min(row - visibleRows + 1, Math.Max(0, GetRowCount() - visibleRows));
        }

        /// <summary>
        /// The same as tapping the column's header.
        /// </summary>
        public void SelectColumn(int column)
        {
            if (!sortEnabled || column < 0 || column >= columns.Count)
                return;
            // With column 2 ascending, tapping column 2 makes it descending, while tapping column
            // 0 moves the arrow to column 0 ascending.
            if (column == sortColumn)
                ascending = !ascending;
            else
            {
                sortColumn = column;
                ascending = true;
            }
            Invalidate();
            if (ColumnClicked != null)
                ColumnClicked(column);
        }

        /// <summary>
        /// Unlike SelectColumn, this ignores sortEnabled, raises no event and takes the index
        /// without a range check; an index outside the columns just draws no arrow.
        /// </summary>
        public void FixColumnSortIndicator(int column)
        {
            sortColumn = column;
            ascending = true;
            Invalidate();
        }

        /// <summary>
        /// Repeating the current row does nothing. The event is raised last, so a handler already
        /// reads the new GetSelectedRow and sees the row scrolled into view.
        /// </summary>
        private void SetSelectedRow(int row)
        {
            if (row == selectedRow)
                return;
            selectedRow = row;
            EnsureVisible(row);
            Invalidate();
            if (SelectedRowChanged != null)
                SelectedRowChanged(row);
        }

        /// <summary>
        /// Both heights follow Font, so OnFontChanged must recompute the scroll bars.
        /// </summary>
        private int HeaderHeight
        {
            get { return Font.Height + 4; }
        }

        private int RowHeight
        {
            get { return Font.Height + 3; }
        }

        /// <summary>
        /// Counts whole rows only and at least 1. With client height 100 and font height 13, the
        /// header is 17 and a row 16, giving (100-17)/16 = 5 rows. This reads showH, so it must run
        /// after showH is set.
        /// </summary>
        private int GetVisibleRows()
        {
            int height = ClientSize.Height - HeaderHeight - (showH ? hScroll.Height : 0);
            return Math.Max(1, height / RowHeight);
        }

        private void UpdateScrollBars()
        {
            int totalWidth = 0;
            foreach (ColumnHeader column in columns)
                totalWidth += column.Width;
            int rows = GetRowCount();
            int width = ClientSize.Width;
            int height = ClientSize.Height;

            // Two passes are needed because a vertical bar narrows the width and can force a
            // horizontal bar, which in turn lowers the visible rows. With columns totalling 230 in
            // width 240 and a 13-pixel bar: if the rows overflow, 230 > 227, so showH is set and
            // showV is decided again.
            showH = totalWidth > width;
            showV = rows > GetVisibleRows();
            if (showV && !showH && totalWidth > width - vScroll.Width)
            {
                showH = true;
                showV = rows > GetVisibleRows();
            }
            vScroll.Visible = showV;
            hScroll.Visible = showH;

            int vWidth = showV ? vScroll.Width : 0;
            int hHeight = showH ? hScroll.Height : 0;
            vScroll.Bounds = new Rectangle(width - vScroll.Width, 0, vScroll.Width, Math.Max(0, height - hHeight));
            hScroll.Bounds = new Rectangle(0, height - hScroll.Height, Math.Max(0, width - vWidth), hScroll.Height);

            // A scroll bar's highest reachable Value is Maximum - LargeChange + 1, here rows -
            // visible rows: the last top row that still fills the view.
            vScroll.Maximum = Math.Max(0, rows - 1);
            vScroll.LargeChange = GetVisibleRows();
            // Pins a value past the last page, for example after the list shrank. Value 20 with 12
            // rows and 5 visible becomes 7; a hidden bar goes to 0.
            if (!showV || vScroll.Value > Math.Max(0, rows - GetVisibleRows()))
                vScroll.Value = showV ? rows - GetVisibleRows() : 0;

            // Scrolling therefore stops about where the last column's right edge meets the visible
            // width.
            hScroll.Maximum = Math.Max(0, totalWidth);
            hScroll.LargeChange = Math.Max(1, width - vWidth);
            hScroll.SmallChange = 10;
            if (!showH)
                hScroll.Value = 0;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBars();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateScrollBars();
        }

        /// <summary>
        /// Same rules as the presenters use for a cell.
        /// </summary>
        private string GetCellText(object row, int column)
        {
            // A column past the bindings gives "", unlike "Unknown" for a binding that names no
            // property.
            if (row == null || column >= columnBindings.Count)
                return string.Empty;
            PropertyInfo prop = FindProperty(row, columnBindings[column]);
            if (prop == null)
                return "Unknown";
            object value = prop.GetValue(row, null);
            if (value == null)
                return string.Empty;
            if (value is bool)
                return ((bool)value) ? "X" : string.Empty;
            return value.ToString();
        }

        /// <summary>
        /// Property names are matched with their first letter upper-cased.
        /// </summary>
        private static PropertyInfo FindProperty(object row, string name)
        {
            // Only the first letter is changed: "firstName" looks up "FirstName". GetProperty is
            // case-sensitive, so any other case difference gives null, which the cell shows as
            // "Unknown".
            if (string.IsNullOrEmpty(name))
                return null;
            return row.GetType().GetProperty(name.Substring(0, 1).ToUpper() + name.Substring(1));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int headerHeight = HeaderHeight, rowHeight = RowHeight;
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Center;
            // A disabled control draws all text in grey.
            Brush textBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);
            Brush selectedBrush = new SolidBrush(SystemColors.HighlightText);
            Pen linePen = new Pen(SystemColors.ControlDark);

            g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, headerHeight);
            int x = -hScroll.Value;
            for (int i = 0; i < columns.Count; i++)
            {
                Rectangle cell = new Rectangle(x, 0, columns[i].Width, headerHeight);
                // The arrow column loses 8 pixels of text width so the triangle doesn't overlap
                // the header text.
                int arrow = (sortEnabled && i == sortColumn) ? 8 : 0;
                g.DrawString(columns[i].Text, Font, textBrush, new RectangleF(cell.X + 2, 0, Math.Max(0, cell.Width - 4 - arrow), headerHeight), format);
                if (arrow > 0)
                {
                    // A triangle 6 wide and 4 tall, centred vertically, with its tip up when
                    // ascending.
                    int ax = cell.Right - 8, ay = headerHeight / 2;
                    Point[] points = ascending
                        ? new Point[] { new Point(ax, ay + 2), new Point(ax + 6, ay + 2), new Point(ax + 3, ay - 2) }
                        : new Point[] { new Point(ax, ay - 2), new Point(ax + 6, ay - 2), new Point(ax + 3, ay + 2) };
                    g.FillPolygon(textBrush, points);
                }
                g.DrawLine(linePen, cell.Right - 1, 0, cell.Right - 1, headerHeight - 1);
                x += columns[i].Width;
            }
            g.DrawLine(linePen, 0, headerHeight - 1, ClientSize.Width, headerHeight - 1);

            int y = headerHeight;
            // The loop runs while y is above the bottom, so a partly visible last row is drawn and
            // clipped.
            for (int row = vScroll.Value; row < GetRowCount() && y < ClientSize.Height; row++)
            {
                bool selected = (row == selectedRow);
                if (selected)
                    g.FillRectangle(SystemBrushes.Highlight, 0, y, ClientSize.Width, rowHeight);
                x = -hScroll.Value;
                for (int i = 0; i < columns.Count; i++)
                {
                    RectangleF cell = new RectangleF(x + 2, y, Math.Max(0, columns[i].Width - 4), rowHeight);
                    g.DrawString(GetCellText(list[row], i), Font, selected ? selectedBrush : textBrush, cell, format);
                    x += columns[i].Width;
                }
                y += rowHeight;
            }

            textBrush.Dispose();
            selectedBrush.Dispose();
            linePen.Dispose();
            format.Dispose();
            base.OnPaint(e);
        }

        /// <summary>
        /// Focus is taken so that later arrow keys reach OnKeyDown.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Y < HeaderHeight)
            {
                int x = -hScroll.Value;
                for (int i = 0; i < columns.Count; i++)
                {
                    if (e.X >= x && e.X < x + columns[i].Width)
                    {
                        SelectColumn(i);
                        return;
                    }
                    x += columns[i].Width;
                }
                // A tap right of the last column selects nothing.
                return;
            }
            // With header 17, row 16 and Value 3, a tap at y 50 gives 3 + 33/16 = 5; taps below
            // the last row are ignored.
            int row = vScroll.Value + (e.Y - HeaderHeight) / RowHeight;
            if (row < GetRowCount())
                SetSelectedRow(row);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel notch moves 3 rows against the sign of Delta and is clamped to
            // 0..rows-visible, so Value 4 with Delta +120 becomes 1.
            if (showV)
                vScroll.Value = Math.Max(0, Math.Min(vScroll.Value - Math.Sign(e.Delta) * 3, GetRowCount() - GetVisibleRows()));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, Up and Down would move focus instead of reaching OnKeyDown.
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Up does nothing at row 0 or with no selection, while Down from -1 selects row 0.
            if (e.KeyCode == Keys.Up && selectedRow > 0)
                SetSelectedRow(selectedRow - 1);
            else if (e.KeyCode == Keys.Down && selectedRow < GetRowCount() - 1)
                SetSelectedRow(selectedRow + 1);
        }
    }
}
