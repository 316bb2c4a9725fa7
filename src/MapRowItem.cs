/*
 * Represents one record as a list row that draws up to five text cells and, when selected, opens
 * the record's edit screen. Select builds a Mobile/Child/Edit navigation URI from the page name,
 * class name and oid. DrawItem fills the background, asks CalculateColumnCells to split the row
 * rectangle into cells, and draws each column string into its cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace QuateRio.Mobile.Core
{
    public class MapRowItem : RowItem
    {
        private int oid;
        public int Oid 
        { 
            get
            {
                return oid;
            }
            set
            {
                oid = value;
            } 
        }

        private string className = String.Empty;
        public string ClassName 
        { 
            get
            {
                return className;
            }
            set
            {
                className = value;

            } 
        }

        private string tableName = String.Empty;
        public string TableName 
        { 
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            } 
        }

        private string pageName = String.Empty;
        public string PageName 
        {
            get
            {
                return pageName;
            }
            set
            {
                pageName = value;
            } 
        }

        private List<string> columns = new List<string>();
        public List<string> Columns 
        { 
            get
            {
                return columns;
            }
            set
            {
                columns = value;
            } 
        }

        public MapRowItem(int oid, string className, string tableName, string pageName, List<string> columns)
            : base("")
        {
            // Null is rejected but an empty list is accepted. A visible row would then pass 0 to
            // CalculateColumnCells, which throws ArgumentException.
            if (columns == null)
            {
                throw new ArgumentNullException("Must have columns for a MapRowItem.");
            }
            Oid = oid;
            ClassName = className;
            TableName = tableName;
            PageName = pageName;
            Columns = columns;
        }

        public override void Select()
        {
            Cursor.Current = Cursors.WaitCursor;
            INavigationService navigationService = MobileApp.GetServiceMgr().GetService<INavigationService>();
            // For example, PageName Sign, ClassName Sign and Oid 12 give
            // Mobile/Child/Edit?childname=Sign&classname=Sign&oid=12; the values are concatenated
            // as they are.
            navigationService.ShowScreen("Mobile/Child/Edit?childname=" + PageName + "&classname=" + ClassName + "&oid=" + Oid.ToString());
            Cursor.Current = Cursors.Default;
        }

        public override void DrawItem(DrawItemEventArgs e)
        {
            if (!Visible)
                return;

            Color backGroundColor = this.BackGroundColor;
            Color textColor = this.TextColor;
            // A selected row switches to a turquoise background with white text.
            if (e.State == DrawItemState.Selected && Visible)
            {
                backGroundColor = Color.MediumTurquoise;
                textColor = Color.White;
            }

            using (SolidBrush backBrush = new SolidBrush(backGroundColor))
                e.Graphics.FillRectangle(backBrush, e.Rect);


            // At most five cells are requested, so columns after the fifth are not drawn.
            List<Rectangle> rectangleList = CalculateColumnCells(e.Rect, Columns.Count > 5 ? 5 : Columns.Count);

            int index = 0;

            if (rectangleList == null)
            {
                return;
            }

            using (Font font = new Font("Trebuchet MS", 8, FontStyle.Regular))
            using (SolidBrush textBrush = new SolidBrush(textColor))
            foreach (Rectangle rect in rectangleList)
            {
                // Cell n shows Columns[n]. CalculateColumnCells never returns more cells than
                // requested, so index stays inside the list.
                e.Graphics.DrawString(Columns[index], font, textBrush, rect);
                ++index;
            }

        }

        /// <summary>
        /// Calculates upto 5 columns.
        /// </summary>
        public static List<Rectangle> CalculateColumnCells(Rectangle baseRectangle, int numberColumns)
        {
            // Counts of four or more all take the default branch.
            if (numberColumns <= 0)
            {
                throw new ArgumentException("Must have 1 or more columns for the group list item.");
            }

            List<Rectangle> returnList = new List<Rectangle>();

            // A high-resolution screen gets an 8-pixel gap, others 3. Half the gap (4 or 1 after
            // integer division) indents the first cell, and the full gap is added to every cell's
            // top.
            int gap = MobileApp.IsScreenHiRes() ? 8 : 3;
            int left = baseRectangle.Left + gap / 2;

            // Fixed cells are a fifth of the row minus the gap; at low resolution a row at Left 0
            // and Width 240 gives defaultWidth 48, with left starting at 1.
            int defaultWidth = baseRectangle.Width / 5;
            int lastWidth;
            switch (numberColumns)
            {
                case 1:
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, baseRectangle.Width, baseRectangle.Height));
                    return returnList;

                case 2:
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));
                        left += defaultWidth;
                        // The last cell is Width minus the absolute left; in the example it starts
                        // at 49 and is 191 wide.
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, baseRectangle.Width - left, baseRectangle.Height));
                    return returnList;

                case 3:
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));
                        left += defaultWidth;
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));

                        left += defaultWidth;
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, baseRectangle.Width - left, baseRectangle.Height));                       
                    return returnList;

                default:
                    returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));
                    left += defaultWidth;
                    returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));

                    left += defaultWidth;
                    returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));
                    left += defaultWidth;
                    // In the example lastWidth is 240 - 144 = 96, so five columns give two more
                    // cells of 48, at 145 and 193, each 45 wide.
                    lastWidth = baseRectangle.Width - 3 * defaultWidth;
                    defaultWidth = lastWidth / (numberColumns - 3);
                    // If an even share is no wider than the gap, cells become twice the gap wide
                    // and numberColumns becomes how many fit in lastWidth. The loop still starts
                    // at 3, so that value acts as the total cell count.
                    if (defaultWidth <= gap)
                    {
                        numberColumns = lastWidth / (gap * 2);
                        defaultWidth = gap * 2;
                    }
                    for (int i = 3; i < numberColumns; ++i)
                    {
                        returnList.Add(new Rectangle(left, baseRectangle.Top + gap, defaultWidth - gap, baseRectangle.Height));
                        left += defaultWidth;
                    }
                return returnList;
            }
        }
    }
}
