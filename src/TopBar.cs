/*
 * Title bar that paints a background image and the current screen name, and turns taps on five
 * icon areas at its right end into NavigationService calls. The areas are back, Mobile/Home, this
 * screen's home and search URIs, and the map. The hit rectangles and title width are recomputed
 * from the screen width in the constructor and on every paint. The title is shortened to fit once
 * after each SetScreenName call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    public class TopBar : UserControl, IToolbarService
    {
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// These are the default low-res hit areas, 18-pixel squares one pixel apart from x 146;
		/// the constructor replaces them through UpdateRectangles.
		/// </summary>
		private Rectangle BackRect = new Rectangle(146, 0, 18, 18);
		private Rectangle ProductsRect = new Rectangle(165, 0, 18, 18);
		private Rectangle HomeRect = new Rectangle(184, 0, 18, 18);
		private Rectangle SearchRect = new Rectangle(203, 0, 18, 18);
		private Rectangle MapRect = new Rectangle(222, 0, 18, 18);
		private int titleWidth = 142;
        private string screenName = "";
		private string homeUri = "";
		private string findUri = "";
		private string mapRsetName = string.Empty;
        private Font topBarFont;
        private NavigationService navigationService;
        private Image topBarImage;
        private Image topBarImageLandscape;
        /// <summary>
        /// Set once FixScreenName has fitted the current name, and cleared by SetScreenName so the
        /// next paint fits the new name.
        /// </summary>
        private bool screenNameChecked;
        private int mapOid;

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
			this.SuspendLayout();
			// 
			// TopBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "TopBar";
			this.Size = new System.Drawing.Size(240, 18);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.ResumeLayout(false);
		}
		#endregion

        public TopBar(NavigationService navigationService, IImageService imageService)
            : base()
        {
			//initialize anything that is only done once
			InitializeComponent();
            // Stretches the bar across the screen, replacing the designer's 240-pixel width.
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.navigationService = navigationService;
			this.TabStop = false;
            topBarFont = new Font("Trebuchet MS", 9.0F, FontStyle.Bold);
            topBarImage = imageService.TopBar;
            topBarImageLandscape = imageService.TopBarLandscape;
			this.UpdateRectangles();
        }

        public void SetScreenName(string screenName)
        {
            this.screenName = screenName;
            screenNameChecked = false;
            this.Invalidate();
            this.Update();
        }

		/// <summary>
		/// The map tap uses these values only on screens whose name starts with "Edit " or "Add ",
		/// and only when the oid is positive.
		/// </summary>
		public void SetMapSelectValues(string rsetName, int oid)
		{
			mapRsetName = rsetName;
			mapOid = oid;
		}

        public void SetHomeAndSearchScreens(string homeUri, string findUri)
        {
            this.homeUri = homeUri;
            this.findUri = findUri;
        }


        private void OnMouseDown(object sender, MouseEventArgs e)
        {
			if (BackRect.Contains(e.X, e.Y))
			{
				this.Focus();
				navigationService.NavigateBack();
			}
			else if (ProductsRect.Contains(e.X, e.Y))
			{
				this.Focus();
				navigationService.ShowScreen("Mobile/Home?");
			}
			else if (HomeRect.Contains(e.X, e.Y))
			{
				// Home and search do nothing until a screen name is set; the back, products and
				// map areas have no such check.
				if (screenName.Length > 0)
				{
					this.Focus();
                    navigationService.ShowScreen(homeUri);
				}
			}
			else if (SearchRect.Contains(e.X, e.Y))
			{
				if (screenName.Length > 0)
				{
					this.Focus();
					navigationService.ShowScreen(findUri);
				}
			}
			else if (MapRect.Contains(e.X, e.Y))
			{
				this.Focus();
				if (screenName.StartsWith("Edit ") || screenName.StartsWith("Add "))
				{
					// For example, rset "Poles" with oid 7 opens
					// "Mobile/Map?RsetName=Poles&Oid=7"; otherwise, or on other screens, the plain
					// map opens.
					if (!string.IsNullOrEmpty(mapRsetName) && mapOid > 0)
					{
						string uri = string.Format("Mobile/Map?RsetName={0}&Oid={1}", mapRsetName, mapOid);
						navigationService.ShowScreen(uri);
						return;
					}
				}
				navigationService.ShowScreen("Mobile/Map?");
			}
        }

        /// <summary>
        /// Checks the title to see if it will fit on the screen and, if not
        /// fixes it.
        /// </summary>
        private void FixScreenName(Graphics g)
        {
            if (screenNameChecked)
            {
                return;
            }

            // Removes one character at a time until the name measures under titleWidth, then
            // appends "..." if anything was cut. The shortened text replaces screenName itself, so
            // the Edit/Add prefix checks in OnMouseDown see it.
            bool truncated = false;
            do
            {
                if (g.MeasureString(screenName, topBarFont).Width < titleWidth)
                {
                    break;
                }
                else
                {
                    truncated = true;
                    screenName = screenName.Substring(0, screenName.Length - 1);
                }
            } while (true == true);
            if (truncated)
            {
                screenName += "...";
            }
            screenNameChecked = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle rect = Screen.PrimaryScreen.Bounds;
            // Widths 320 and 640 get the landscape image; every other width uses the portrait one.
            if (rect.Width == 320 || Screen.PrimaryScreen.Bounds.Width == 640)
            {
                g.DrawImage(this.topBarImageLandscape, 0, 0);
            }
            else
            {
                g.DrawImage(this.topBarImage, 0, 0);
            }
            // Recomputing on each paint keeps the hit areas matched to the current screen width.
            UpdateRectangles();
            FixScreenName(g);

            using (SolidBrush brush = new SolidBrush(Color.White))
                g.DrawString(
                    screenName,
                    topBarFont,
                    brush,
                    2.0f, 2.0f);
        }

		private void UpdateRectangles()
		{
			if (MobileApp.IsScreenHiRes())
			{
                // On hi-res screens the areas are 36-pixel squares 38 apart, starting at x 292 on
                // a 480-wide screen; any other width shifts them 160 to the right. For example,
                // width 640 puts Back at 452 and Map at 604, with a 438-wide title.
                int extraSpace = 0;
                Rectangle rect = Screen.PrimaryScreen.Bounds;
                if (rect.Width == 480)
                {
                    extraSpace = 0;
                }
                else
                {
                    extraSpace = 160;
                }
				BackRect = new Rectangle(292 + extraSpace, 0, 36, 36);
				ProductsRect = new Rectangle(330 + extraSpace, 0, 36, 36);
				HomeRect = new Rectangle(368 + extraSpace, 0, 36, 36);
				SearchRect = new Rectangle(406 + extraSpace, 0, 36, 36);
				MapRect = new Rectangle(444 + extraSpace, 0, 36, 36);
				titleWidth = 278 + extraSpace;
			}
			else
			{
                // On low-res screens the areas are 18-pixel squares 19 apart, starting at x 146 at
                // width 240, or 80 further right at any other width. For example, width 320 puts
                // Back at 226 and Map at 302, with a 222-wide title.
                int extraSpace = 0;
                if (Screen.PrimaryScreen.Bounds.Width == 240)
                {
                    extraSpace = 0;
                }
                else
                {
                    extraSpace = 80;
                }

				BackRect = new Rectangle(146 + extraSpace, 0, 18, 18);
				ProductsRect = new Rectangle(165 + extraSpace, 0, 18, 18);
				HomeRect = new Rectangle(184 + extraSpace, 0, 18, 18);
				SearchRect = new Rectangle(203 + extraSpace, 0, 18, 18);
				MapRect = new Rectangle(222 + extraSpace, 0, 18, 18);
				titleWidth = 142 + extraSpace;
			}
		}
	}
}
