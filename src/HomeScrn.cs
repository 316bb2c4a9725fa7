/*
 * The home screen: Add, Find, two filter buttons, a Clear button and a Recent list. The presenter
 * hands in each control's portrait rectangle through the Set methods; each setter stores its
 * rectangle and re-places every control through DoLayout, which also runs on each resize, so an
 * orientation change is handled here without the presenter. Buttons raise parameterless events,
 * and the list raises SelectedEntryChanged with the chosen index on a tap or Enter. Button images
 * come from the image service and can be dropped and reloaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// The presenter places every control in 240-wide portrait coordinates. In landscape the
    /// Clear button moves to its second x, the recent list takes its maximum width and minimum
    /// height, and full-width buttons stretch. Coordinates are doubled on a hi-res screen.
    /// </summary>
    public class HomeScrn : UserControl, IHomeScrn
    {
        private System.ComponentModel.IContainer components = null;
        private ImageButton addBtn;
        private ImageButton findBtn;
        private ImageButton filter1Btn;
        private ImageButton filter2Btn;
        private ImageButton clearBtn;
        private Label recentLabel;
        private ListBox recentList;

        /// <summary>
        /// Portrait rectangles in 240-wide units, unscaled; until its setter runs a rectangle is
        /// empty, and DoLayout gives that control zero size at the origin.
        /// </summary>
        private Rectangle addRect, findRect, filter1Rect, filter2Rect, clearRect;
        /// <summary>
        /// Landscape x of the Clear button; its other values come from clearRect.
        /// </summary>
        private int clearX2;
        private Point listPos;
        private Size listMin, listMax;

        public event ButtonClickedEventHandler AddBtnPressed;
        public event ButtonClickedEventHandler FindBtnPressed, Search1Pressed, Search2Pressed, ClearBtnPressed;
        public event SelectedIndexChangedHandler SelectedEntryChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each button joins Controls here; tab index 4 is left for the recent list, which sits
        /// between Filter 2 and Clear in tab order.
        /// </summary>
        private ImageButton AddButton(string text, int tabIndex, EventHandler click)
        {
            ImageButton button = new ImageButton();
            button.BackColor = SystemColors.Control;
            button.TabIndex = tabIndex;
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.addBtn = AddButton("Add", 0, new EventHandler(OnAddBtnClick));
            this.findBtn = AddButton("Find", 1, new EventHandler(OnFindBtnClick));
            this.filter1Btn = AddButton("", 2, new EventHandler(OnFilter1BtnClick));
            this.filter2Btn = AddButton("", 3, new EventHandler(OnFilter2BtnClick));
            this.clearBtn = AddButton("", 5, new EventHandler(OnClearBtnClick));

            this.recentLabel = new Label();
            this.recentLabel.Font = new Font("Tahoma", 7F, FontStyle.Bold);
            this.recentLabel.Size = new Size(120, 14);
            this.recentLabel.Text = "Recent:";
            this.Controls.Add(this.recentLabel);

            this.recentList = new ListBox();
            this.recentList.Font = new Font("Tahoma", 7F, FontStyle.Regular);
            this.recentList.IntegralHeight = false;
            this.recentList.TabIndex = 4;
            this.recentList.MouseClick += new MouseEventHandler(this.OnRecentListMouseClick);
            this.recentList.KeyDown += new KeyEventHandler(this.OnRecentListKeyDown);
            this.Controls.Add(this.recentList);

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Name = "HomeScrn";
            this.Size = new Size(240, 250);
            this.Resize += new EventHandler(this.OnResize);
            this.ResumeLayout(false);
        }

        public HomeScrn()
        {
            // Must come before LoadImages, which sets images on buttons created here.
            InitializeComponent();
            // The presenter loads images again only on Reload, so the first load happens here.
            LoadImages();
        }

        public void UpdateRecentList(List<string> list)
        {
            // BeginUpdate and EndUpdate keep the list from redrawing after each added entry.
            recentList.BeginUpdate();
            recentList.Items.Clear();
            foreach (string entry in list)
            {
                recentList.Items.Add(entry);
            }
            recentList.EndUpdate();
        }

        public void SetHomeScreenType(HomeScreenType screenType)
        {
            // Only the events-and-inspections type shows the second filter button; every other
            // type hides it.
            filter2Btn.Visible = (screenType == HomeScreenType.EventsAndInspections);
        }

        public void LoadImages()
        {
            // Looked up anew on each call rather than kept in a field.
            IImageService imageService = MobileApp.GetServiceMgr().GetService<IImageService>();
            addBtn.Image = imageService.LargeBtn;
            findBtn.Image = imageService.LargeBtn;
            filter1Btn.Image = imageService.LargeBtn;
            filter2Btn.Image = imageService.LargeBtn;
            clearBtn.Image = imageService.FilterRemove;
        }

        /// <summary>
        /// Drops the references while the screen is not shown (the images belong to the image
        /// service).
        /// </summary>
        public void UnloadImages()
        {
            foreach (ImageButton button in new ImageButton[] { addBtn, findBtn, filter1Btn, filter2Btn, clearBtn })
            {
                button.Image = null;
            }
        }

        /// <summary>
        /// Each setter lays out all controls with whatever the other rectangles hold so far; the
        /// last call gives the final layout.
        /// </summary>
        public void SetAddButton(int x, int y, int width, int height)
        {
            addRect = new Rectangle(x, y, width, height);
            DoLayout();
        }

        public void SetFindButton(int x, int y, int width, int height)
        {
            findRect = new Rectangle(x, y, width, height);
            DoLayout();
        }

        public void SetFilter1Button(int x, int y, int width, int height)
        {
            filter1Rect = new Rectangle(x, y, width, height);
            DoLayout();
        }

        public void SetFilter2Button(int x, int y, int width, int height)
        {
            filter2Rect = new Rectangle(x, y, width, height);
            DoLayout();
        }

        /// <summary>
        /// x is the portrait position, x2 the landscape one.
        /// </summary>
        public void SetClearButton(int x, int y, int width, int height, int x2)
        {
            clearRect = new Rectangle(x, y, width, height);
            clearX2 = x2;
            DoLayout();
        }

        /// <summary>
        /// Example: min 100x60 and max 200x150 give a 100x150 list in portrait and a 200x60 one in
        /// landscape.
        /// </summary>
        public void SetMRUListSize(int x, int y, int minWidth, int maxWidth, int minHeight, int maxHeight)
        {
            listPos = new Point(x, y);
            listMin = new Size(minWidth, minHeight);
            listMax = new Size(maxWidth, maxHeight);
            DoLayout();
        }

        public string Filter1Text
        {
            get { return filter1Btn.Text; }
            // Invalidate makes the button redraw with its new text.
            set { filter1Btn.Text = value; filter1Btn.Invalidate(); }
        }

        public string Filter2Text
        {
            get { return filter2Btn.Text; }
            set { filter2Btn.Text = value; filter2Btn.Invalidate(); }
        }

        private void DoLayout()
        {
            int scale = MobileApp.IsScreenHiRes() ? 2 : 1;
            // A square screen counts as portrait.
            bool landscape = Width > Height;
            Place(addBtn, addRect, scale);
            Place(findBtn, findRect, scale);
            Place(filter1Btn, filter1Rect, scale);
            Place(filter2Btn, filter2Rect, scale);
            Rectangle clear = clearRect;
            if (landscape)
            {
                // Only x changes; y and size stay as given for portrait.
                clear.X = clearX2;
            }
            Place(clearBtn, clear, scale);
            Size listSize = landscape ? new Size(listMax.Width, listMin.Height) : new Size(listMin.Width, listMax.Height);
            Place(recentList, new Rectangle(listPos, listSize), scale);
            // The label takes the list's x and the Clear button's y, at a fixed 120x14 before
            // scaling.
            Place(recentLabel, new Rectangle(listPos.X, clear.Y, 120, 14), scale);
        }

        /// <summary>
        /// A control spanning the full portrait width (x 0, width 240) stretches to the screen's width.
        /// </summary>
        private void Place(Control control, Rectangle rect, int scale)
        {
            // Example on a hi-res 480-wide screen: (120, 10, 60, 20) becomes (240, 20, 120, 40),
            // while (0, 10, 240, 30) becomes (0, 20, 480, 60), since it takes the control's own
            // Width, already in pixels.
            control.Bounds = new Rectangle(rect.X * scale, rect.Y * scale,
                (rect.X == 0 && rect.Width >= 240) ? Width : rect.Width * scale, rect.Height * scale);
        }

        private void OnResize(object sender, EventArgs e)
        {
            DoLayout();
        }

        /// <summary>
        /// A tap on an entry (not on the empty part of the list) opens it.
        /// </summary>
        private void OnRecentListMouseClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 off the entries, which RaiseSelectedEntry ignores.
            RaiseSelectedEntry(recentList.IndexFromPoint(e.Location));
        }

        private void OnRecentListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // SelectedIndex is -1 with nothing selected, which is ignored too.
                RaiseSelectedEntry(recentList.SelectedIndex);
            }
        }

        private void RaiseSelectedEntry(int index)
        {
            // A negative index or a missing subscriber raises nothing.
            if (index > -1 && SelectedEntryChanged != null)
            {
                SelectedEntryChanged(index);
            }
        }

        private void OnAddBtnClick(object sender, EventArgs e)
        {
            // Null when no one subscribed; calling it would throw.
            if (AddBtnPressed != null)
            {
                AddBtnPressed();
            }
        }

        private void OnFindBtnClick(object sender, EventArgs e)
        {
            if (FindBtnPressed != null)
            {
                FindBtnPressed();
            }
        }

        private void OnFilter1BtnClick(object sender, EventArgs e)
        {
            if (Search1Pressed != null)
            {
                Search1Pressed();
            }
        }

        private void OnFilter2BtnClick(object sender, EventArgs e)
        {
            if (Search2Pressed != null)
            {
                Search2Pressed();
            }
        }

        /// <summary>
        /// The Clear button has empty text and shows the FilterRemove image instead.
        /// </summary>
        private void OnClearBtnClick(object sender, EventArgs e)
        {
            if (ClearBtnPressed != null)
            {
                ClearBtnPressed();
            }
        }
    }
}
