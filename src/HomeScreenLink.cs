using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    public class HomeScreenLink
    {
        private string text = String.Empty;
        private string uri = String.Empty;
        private Rectangle hotSpotRect;
        private Rectangle hotSpotRectRow;
        /// <summary>
        /// These values are in low-resolution pixels and are doubled on a high-resolution screen,
        /// giving 96 and 44.
        /// </summary>
        private int topMargin = 48;
        private int height = 22;

        public HomeScreenLink(string label, string uri)
        {
            if (MobileApp.IsScreenHiRes())
            {
                this.topMargin *= 2;
                this.height *= 2;
            }
            this.text = label;
            this.Uri = uri;
            // The rectangle is a 1x1 placeholder until CalculateRectangles is called with the
            // link's position.
            ResetRectangle();
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public string Uri
        {
            get { return this.uri; }
            set { this.uri = value; }
        }

        public Rectangle HotSpotRect
        {
            get { return this.hotSpotRect; }
        }

        public Rectangle TextRect
        {
            // The text sits in the middle 80% of the hot spot, with 10% margins; for a 120-wide
            // hot spot that is x+12, width 96.
            get { return new Rectangle(this.hotSpotRect.X + (int)(this.hotSpotRect.Width * 0.1), this.hotSpotRect.Y, (int)(this.hotSpotRect.Width * 0.8), this.hotSpotRect.Height); }
        }

        // Calculates the rectangles of the links
        public void CalculateRectangles(int Index)
        {
            int scrWidth = MobileApp.GetScreenWidth();
            int halfscreenWidth = scrWidth / 2;
            // Two links share a row, so with the defaults, index 5 goes on row 2 at the right: top
            // = 48 + 2*22 = 92.
            int top = topMargin + ((Index / 2) * height);
            // If we are an odd item, we need to put us on the right side
            if (Index % 2 == 1)
            {
                this.hotSpotRect = new Rectangle(halfscreenWidth, top, halfscreenWidth, height);
            }
            else
            {
                // We are even, so put us on the left side
                this.hotSpotRect = new Rectangle(0, top, halfscreenWidth, height);
                // The rectangle for the full row is set only by even (left) items, so an odd item
                // keeps its earlier value.
                this.hotSpotRectRow = new Rectangle(0, top, scrWidth, height);
            }
        }

        // Resets the rectangles in case we add/remove an item from the list
        public void ResetRectangle()
        {
            this.hotSpotRect = new Rectangle(0, 0, 1, 1);
        }


    }
}
