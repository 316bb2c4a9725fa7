/*
 * Shows a home screen that draws navigation links two per row over a picture box and opens the
 * linked screen when one is tapped. The constructor builds the link list from page packets plus a
 * final Map entry and loads nine bitmaps, and imageSmall being set stands for the whole set being
 * loaded. Each paint chooses the landscape, small or portrait set from display rotation, input
 * panel and screen height. It then chooses a scrolling or non-scrolling background by whether
 * every row fits, draws only the rows from topVisibleRow onward, and rebuilds the link and up/down
 * hotspots. A mouse press either moves topVisibleRow by one row and repaints at once, or hands the
 * tapped link's Uri to the navigation service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Status;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// User control for showing the mobile custom home screen.
	/// </summary>
	public class MobileHomeScrn : System.Windows.Forms.UserControl, IMobileHomeScrn
	{
        /// <summary>
        /// Receives the Uri of a tapped link; it stays null when the designer constructor is used.
        /// </summary>
        private readonly NavigationService navigationService;
        /// <summary>
        /// Links in display order, two per row, so n links fill n / 2 rows rounded up; the Map link
        /// is always last.
        /// </summary>
        private readonly List<HomeScreenLink> linkList = new List<HomeScreenLink>();
        /// <summary>
        /// One scrolling background, one non-scrolling background and one row bar for each of the
        /// small, portrait and landscape layouts; imageSmall doubles as the loaded flag for
        /// LoadImages, UnloadImages and the paint handler.
        /// </summary>
        private Bitmap imageSmall;
        private Bitmap imagePortrait;
        private Bitmap imageLandscape;
        private Bitmap imageSmallNoScroll;
        private Bitmap imagePortraitNoScroll;
        private Bitmap imageLandscapeNoScroll;
        private Bitmap imageSmallBar;
        private Bitmap imagePortraitBar;
        private Bitmap imageLandscapeBar;
        /// <summary>
        /// Tap areas for scrolling one row up or down, rebuilt at the end of every paint by
        /// CalculateUpDownRectangles.
        /// </summary>
        private Rectangle hotSpotUp;
        private Rectangle hotSpotDown;
        /// <summary>
        /// Pixel layout values rewritten by every TotalVisibleRows call and read by the paint loop
        /// to place the row bars.
        /// </summary>
        private int bottomMargin;
        private int topMargin;
        private int height;
        /// <summary>
        /// One-based index of the first row drawn; paint resets it to 1 whenever it switches
        /// background image, and OnMouseDown keeps it between 1 and the last row that still fills
        /// the view.
        /// </summary>
        private int topVisibleRow = 1;
        /// <summary>
        /// Bar drawn behind each visible row, matching the layout chosen by the last paint.
        /// </summary>
        private Image activeBar;
        private PictureBox pictureBox1;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Soft input panel; while it is enabled an unrotated display uses the small layout.
        /// </summary>
        private InputPanel sip = new InputPanel();
        /// <summary>
        /// Build the screen without a NavigationService or ImageService.
        /// Only useful for the designer.
        /// </summary>
        public MobileHomeScrn()
        {
        }

		/// <summary>
		/// Constructor for the mobile custom home screen
		/// </summary>
        public MobileHomeScrn(NavigationService navigationService, IImageService imageService)
		{
			InitializeComponent();
            sip.EnabledChanged += new EventHandler(KeyboardChanged);
            this.navigationService = navigationService;
            // Every sync packet is gathered into list, and only those flagged as pages become
            // links, through their top-level recordset.
            IProductsService prodsService = MobileApp.GetServiceMgr().GetService<IProductsService>();
            List<SyncPacket> list = new List<SyncPacket>();
            prodsService.GetSyncPackets(list);

            List<Recordset> pageList = new List<Recordset>();
            foreach(SyncPacket packet in list)
            {
                if (packet.IsPage)
                    pageList.Add(packet.TopLevelRset);
            }
            // Sorting by conceptual name fixes link order; Map is appended after the sort, so it
            // stays last.
            pageList.Sort(ComparePageRecordsets);

            foreach(Recordset page in pageList)
            {
                // The link shows the recordset's conceptual name, while the pagename in its Uri
                // comes from the recordset's class name.
                HomeScreenLink link = new HomeScreenLink(page.GetConceptualName(), "Mobile/PageHome?pagename=" + StringUtils.GetClassNameFromBusinessObjectInstance(page));
                linkList.Add(link);
            }

            linkList.Add(new HomeScreenLink("Map", "Mobile/Map?"));

            // If loading fails twice, imageSmall stays null and the paint handler draws nothing.
            LoadImages();

            // This integer test is only a first choice; the first paint reselects the image with a
            // test that also counts a half-filled last row.
            if (linkList.Count / 2 > TotalVisibleRows())
				pictureBox1.Image = imagePortrait;
			else
				pictureBox1.Image = imagePortraitNoScroll;

			activeBar = imagePortraitBar;
			// Drawing is hooked to the picture box, so links are painted over its background
			// image.
			pictureBox1.Paint += new PaintEventHandler(MobileHomeScrn_Paint);
            Resize += new EventHandler(MobileHomeScrn_Resize);
		}

        /// <summary>
        /// Comparison for List.Sort, ordering pages by conceptual name with string.CompareTo.
        /// </summary>
        private int ComparePageRecordsets(Recordset page1, Recordset page2)
        {
            return page1.GetConceptualName().CompareTo(page2.GetConceptualName());
        }

        /// <summary>
        /// This is a method to actually load the demon images the first time they're used.
        /// </summary>
        public void LoadImages()
        {
            // Checking imageSmall alone works because every load, unload and failed retry sets or
            // clears it together with the set.
            if(imageSmall != null)
                return;// skip this loading if images are already loaded.

            try
            {
                // The resolution check picks file names once per load, so a change only applies
                // after an unload and a new load.
                if (MobileApp.IsScreenHiRes())
                {
                    imageSmall = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall.png");
                    imagePortrait = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait.png");
                    imageLandscape = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape.png");

                    imageSmallNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall_noscroll.png");
                    imagePortraitNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait_noscroll.png");
                    imageLandscapeNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape_noscroll.png");

                    imageSmallBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall_BARS.png");
                    imagePortraitBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait_BARS.png");
                    imageLandscapeBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape_BARS.png");
                }
                else
                {
                    imageSmall = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall.png");
                    imagePortrait = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait.png");
                    imageLandscape = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape.png");

                    imageSmallNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall_noscroll.png");
                    imagePortraitNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait_noscroll.png");
                    imageLandscapeNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape_noscroll.png");

                    imageSmallBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall_BARS.png");
                    imagePortraitBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait_BARS.png");
                    imageLandscapeBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape_BARS.png");
                }
            } catch(Exception)
            {
                // Every bitmap created before the failure is disposed and cleared, so the retry
                // starts from an empty set.
                if (imageSmall != null)
                {
                    imageSmall.Dispose();
                    imageSmall = null;
                }
                if (imagePortrait != null)
                {
                    imagePortrait.Dispose();
                    imagePortrait = null;
                }
                if (imageLandscape != null)
                {
                    imageLandscape.Dispose();
                    imageLandscape = null;
                }
                if (imageSmallNoScroll != null)
                {
                    imageSmallNoScroll.Dispose();
                    imageSmallNoScroll = null;
                }
                if (imagePortraitNoScroll != null)
                {
                    imagePortraitNoScroll.Dispose();
                    imagePortraitNoScroll = null;
                }
                if (imageLandscapeNoScroll != null)
                {
                    imageLandscapeNoScroll.Dispose();
                    imageLandscapeNoScroll = null;
                }
                if (imageSmallBar != null)
                {
                    imageSmallBar.Dispose();
                    imageSmallBar = null;
                }
                if (imagePortraitBar != null)
                {
                    imagePortraitBar.Dispose();
                    imagePortraitBar = null;
                }
                if (imageLandscapeBar != null)
                {
                    imageLandscapeBar.Dispose();
                    imageLandscapeBar = null;
                }
                // Closing the database connection and forcing a collection release resources
                // before the single retry below; there is no further attempt.
                DbaseConnManager.CloseConnection();
                GC.Collect();
                // Official solution... just try to load the images again.
                try
                {
                    if (MobileApp.IsScreenHiRes())
                    {
                        imageSmall = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall.png");
                        imagePortrait = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait.png");
                        imageLandscape = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape.png");

                        imageSmallNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall_noscroll.png");
                        imagePortraitNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait_noscroll.png");
                        imageLandscapeNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape_noscroll.png");

                        imageSmallBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehressmall_BARS.png");
                        imagePortraitBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehresportrait_BARS.png");
                        imageLandscapeBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomehreslandscape_BARS.png");
                    }
                    else
                    {
                        imageSmall = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall.png");
                        imagePortrait = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait.png");
                        imageLandscape = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape.png");

                        imageSmallNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall_noscroll.png");
                        imagePortraitNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait_noscroll.png");
                        imageLandscapeNoScroll = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape_noscroll.png");

                        imageSmallBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomesmall_BARS.png");
                        imagePortraitBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomeportrait_BARS.png");
                        imageLandscapeBar = new Bitmap(DirectoryService.ImagesDir + "mobilehomelandscape_BARS.png");
                    }
                }
                catch(Exception)
                {
                    // The set counts as not loaded, so paint and unload skip it and the next
                    // load tries again.
                    imageSmall = null;
                }
            }
        }

        /// <summary>
        /// This is a method to unload the demon images.
        /// </summary>
        public void UnloadImages()
        {
            if(imageSmall == null)
                return;// Skip this unloading if images are already unloaded.

            // Detaching the image first keeps the picture box from painting a bitmap that is about
            // to be disposed.
            pictureBox1.Image = null;
            imageSmall.Dispose();
            imagePortrait.Dispose();
            imageLandscape.Dispose();

            imageSmallNoScroll.Dispose();
            imagePortraitNoScroll.Dispose();
            imageLandscapeNoScroll.Dispose();

            imageSmallBar.Dispose();
            imagePortraitBar.Dispose();
            imageLandscapeBar.Dispose();

            // With imageSmall null again, paint returns early and the next LoadImages call reloads
            // the set.
            imageSmall = null;
            imagePortrait = null;
            imageLandscape = null;

            imageSmallNoScroll = null;
            imagePortraitNoScroll = null;
            imageLandscapeNoScroll = null;

            imageSmallBar = null;
            imagePortraitBar = null;
            imageLandscapeBar = null;
        }

        private void MobileHomeScrn_Resize(object sender, EventArgs e)
        {
            // LoadImages reloads the set if it was unloaded; Invalidate followed by Update
            // repaints immediately, and that paint picks the set for the new size.
            LoadImages();
            pictureBox1.Invalidate();
            pictureBox1.Update();
        }

        /// <summary>
        /// Recalculate the number of rows that can be displayed based on the screen size.
        /// </summary>
        /// <returns></returns>
        public int TotalVisibleRows()
        {
            // Base layout doubled on high-resolution screens. Example: a 268-pixel picture box
            // gives (268 − 48 − 35) / 22 = 185 / 22 = 8 rows; at 536 pixels high resolution gives
            // (536 − 96 − 70) / 44 = 8.
            bottomMargin = 35;
            topMargin = 48;
            height = 22;
            if (MobileApp.IsScreenHiRes())
            {
                topMargin *= 2;
                bottomMargin *= 2;
                height *= 2;
            }

            return (pictureBox1.Height - topMargin - bottomMargin) / height;
        }
        
		#region Drawing
        private void KeyboardChanged(object sender, EventArgs e)
        {

        }

		private void MobileHomeScrn_Paint(object sender, PaintEventArgs e)
		{
			// Mono still paints the screen after it was removed and its images unloaded.
			if (imageSmall == null)
				return;
			Graphics g = e.Graphics;

			// Let's draw the items to the screen.
			Font font = new Font("Trebuchet MS", 8, FontStyle.Regular);
			Font font1 = new Font("Trebuchet MS", 10, FontStyle.Regular);
			SolidBrush brush = new SolidBrush(Color.WhiteSmoke);

            // Any non-zero display rotation selects the landscape set.
            if (SystemState.DisplayRotation != 0)
            {
                // Scrolls when the rows needed exceed the visible rows: 7 links with 3 visible
                // rows give 7 / 2 = 3, not greater than 3, but the odd count with 3 == 3 means a
                // fourth, half-filled row, so the scrolling image is chosen.
                if (linkList.Count / 2 > TotalVisibleRows() ||
                    (linkList.Count % 2 == 1 && linkList.Count / 2 == TotalVisibleRows()))
                {
                    // Only a change of image resets the scroll position; repainting with the same
                    // image keeps topVisibleRow.
                    if (pictureBox1.Image != imageLandscape)
                    {
                        pictureBox1.Image = imageLandscape;
                        topVisibleRow = 1;
                    }
                }
                else if (pictureBox1.Image != imageLandscapeNoScroll)
                {
                    pictureBox1.Image = imageLandscapeNoScroll;
                    topVisibleRow = 1;
                }
                activeBar = imageLandscapeBar;

                // Precomputes rectangles by list index; the drawing loop below then recomputes
                // them by slot for the links it draws.
                UpdateHotSpots();
            }
            else
            {
                // An unrotated display whose screen height is 240, or 480 on high resolution, or
                // that has the input panel enabled, uses the small set.
                int landscapeHeight = MobileApp.IsScreenHiRes() ? 480 : 240;
                if (sip.Enabled || System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == landscapeHeight)		// Landscape mode
                {
                    if (linkList.Count / 2 > TotalVisibleRows() ||
                        (linkList.Count % 2 == 1 && linkList.Count / 2 == TotalVisibleRows()))
                    {
                        if (pictureBox1.Image != imageSmall)
                        {
                            pictureBox1.Image = imageSmall;
                            topVisibleRow = 1;
                        }
                    }
                    else if (pictureBox1.Image != imageSmallNoScroll)
                    {
                        pictureBox1.Image = imageSmallNoScroll;
                        topVisibleRow = 1;
                    }
                    activeBar = imageSmallBar;

                    UpdateHotSpots();
                }
                else
                {
                    if (linkList.Count / 2 > TotalVisibleRows() ||
                        (linkList.Count % 2 == 1 && linkList.Count / 2 == TotalVisibleRows()))
                    {
                        if (pictureBox1.Image != imagePortrait)
                        {
                            pictureBox1.Image = imagePortrait;
                            topVisibleRow = 1;
                        }
                    }
                    else if (pictureBox1.Image != imagePortraitNoScroll)
                    {
                        pictureBox1.Image = imagePortraitNoScroll;
                        topVisibleRow = 1;
                    }
                    activeBar = imagePortraitBar;

                    UpdateHotSpots();
                }
            }

            StringFormat lft = new StringFormat();
            lft.Alignment = StringAlignment.Near;
            lft.LineAlignment = StringAlignment.Center;

            StringFormat rt = new StringFormat();
            rt.Alignment = StringAlignment.Far;
            rt.LineAlignment = StringAlignment.Center;

            // i counts links from 1, j is the row the current link falls in, k counts bars drawn
            // and cnt numbers the drawn links from 0.
            int i = 0;
            int j = 1;  // The current displayed row.
            int k = 0;
            // This call also refreshes topMargin and height, which place the bars below.
            int numVisible = TotalVisibleRows();
            int cnt = 0;

            foreach (HomeScreenLink link in linkList)
			{
                i++;
                // Example: with topVisibleRow 2 and 3 visible rows, links 3 to 8 are drawn, and
                // link 3 gets slot 0 and the bar at topMargin.
                if (j >= topVisibleRow && j < topVisibleRow + numVisible)
                {
                    // An odd link starts its row, so the bar is drawn once per row.
                    if (i % 2 == 1)
                    {
                        e.Graphics.DrawImage(activeBar, 0, topMargin + height * k);
                        k++;
                    }
                    // The slot number, not the list index, sets the rectangles, so drawn links
                    // match their screen position; links outside the window have theirs reset.
                    link.CalculateRectangles(cnt++);

                    e.Graphics.DrawString(link.Text, font, brush, link.TextRect, lft);
                    e.Graphics.DrawString(">", font1, brush, link.TextRect, rt);
                }
                else
                    link.ResetRectangle();

                // The row advances only after the second link of a pair.
                if (i % 2 != 1)
                    j++;
			}

			// Fonts, brush and formats are created on every paint and disposed here.
			font.Dispose();
			font1.Dispose();
			brush.Dispose();
			lft.Dispose();
			rt.Dispose();

			// Up/down tap areas follow the picture box's current size.
			CalculateUpDownRectangles();
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
        {
			// Rows needed, rounded up: 7 links give 4 rows.
			int actualRows = linkList.Count / 2;
			if (linkList.Count % 2 == 1)
				actualRows++;

			// Scrolling down stops once the last visible row, topVisibleRow + visible − 1, reaches
			// the last row, so 4 rows with 3 visible stop at top row 2. A handled scroll returns,
			// so a tap on an arrow never opens a link.
			if (hotSpotDown.Contains(e.X, e.Y) && topVisibleRow + TotalVisibleRows() - 1 < actualRows)
			{
                topVisibleRow++;
				pictureBox1.Invalidate();
				pictureBox1.Update();
				return;
            } else if (hotSpotUp.Contains(e.X, e.Y) && topVisibleRow != 1)
            {
                topVisibleRow--;
                pictureBox1.Invalidate();
                pictureBox1.Update();
                return;
			}

            // Otherwise the first link whose hotspot holds the point is opened, with the wait
            // cursor shown during ShowScreen.
            foreach (HomeScreenLink link in linkList)
			{
                if (link.HotSpotRect.Contains(e.X, e.Y))
                {
                    Cursor.Current = Cursors.WaitCursor;
                    navigationService.ShowScreen(link.Uri);
                    Cursor.Current = Cursors.Default;
                    break;
                }
			}
		}

		/// <summary>
		/// Recalculate the Up and Down hotspots based on the size of the display.
		/// </summary>
		public void CalculateUpDownRectangles()
		{
            // Both areas are offsets from the picture box's right edge and bottom, with roughly
            // doubled sizes on high resolution.
            if (MobileApp.IsScreenHiRes())
			{
				hotSpotUp = new Rectangle(pictureBox1.Width - 134, pictureBox1.Bottom - 72, 46, 38);
				hotSpotDown = new Rectangle(pictureBox1.Width - 86, pictureBox1.Bottom - 72, 46, 38);
			}
            else
			{
				hotSpotUp = new Rectangle(pictureBox1.Width - 69, pictureBox1.Bottom - 36, 25, 19);
				hotSpotDown = new Rectangle(pictureBox1.Width - 44, pictureBox1.Bottom - 36, 25, 19);
			}
		}

        /// <summary>
        /// Gives every link a rectangle by list index before the drawing pass reassigns the visible
        /// ones.
        /// </summary>
        private void UpdateHotSpots()
        {
            // Calculate in advance so the results are predictable.
            for (int i = 0; i < linkList.Count; i++)
            {
                linkList[i].CalculateRectangles(i);
            }
        }
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// Releases the bitmaps; removing a newly created delegate still detaches the
				// handler, because delegates compare equal by target and method.
				UnloadImages();
				sip.EnabledChanged -= new EventHandler(KeyboardChanged);
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 268);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            // 
            // MobileHomeScrn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.Controls.Add(this.pictureBox1);
            this.Name = "MobileHomeScrn";
            this.Size = new System.Drawing.Size(240, 268);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
