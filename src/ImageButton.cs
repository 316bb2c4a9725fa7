using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    ///  ImageButton is a control that contains an image, but acts as a button
    /// </summary>
    public class ImageButton : Control
    {
        /// <summary>
        /// The image is drawn when the control is enabled; DisabledImage replaces it only while
        /// disabled and only if set.
        /// </summary>
        private Image image = null;
        private Image disabledimage = null;
        private bool pushed = false;
        private Bitmap offscreenBitmap = null;
        private bool overrideBackgroundColor = false;

        public ImageButton()
        {
            pushed = false;
            // Default size is 21 x 21 pixels until the caller sets another size.
            Size = new Size(21, 21);
            // Enabled does not change any field, so the handler repaints to switch to the disabled
            // image and text style.
            EnabledChanged += new EventHandler(OnEnabledChanged);
        }

        /// <summary>
        /// The image
        /// </summary>
        public Image Image
        {
            get { return image; }
            set 
            { 
                image = value;
                Invalidate();
                // Update paints at once instead of waiting for the next paint message, so the new
                // image shows straight away.
                Update();
            }
        }

        public Image DisabledImage
        {
            get { return disabledimage; }
            set
            {
                disabledimage = value;
                Invalidate();
                Update();
            }
        }

        /// <summary>
        /// If this property is true, the control's own back color is painted behind
        /// the image and a fixed key color is made transparent. Otherwise the parent's
        /// back color is used and the image's top left pixel color is made transparent.
        /// </summary>
        public bool OverrideBackgroundColor
        {
            get { return overrideBackgroundColor; }
            set
            {
                overrideBackgroundColor = value;
            }
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            Invalidate();
            Update();
        }

        /// <summary>
        /// Gives the colour to treat as transparent. With OverrideBackgroundColor it is a fixed
        /// magenta key; otherwise it is the top left pixel of the image, read from a Bitmap copy of
        /// it.
        /// </summary>
        private Color BackgroundImageColor(Image image)
        {
            if (overrideBackgroundColor)
            {
                // make it pinkish just to make debugging easier
                return Color.FromArgb(255,0,255);
            }

            using (Bitmap bit = new Bitmap(image))
            {
                return bit.GetPixel(0, 0);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image image = this.image;

            if(!Enabled)
            {
                if (disabledimage != null)
                {
                    image = disabledimage;
                }
            }

            // The offscreen bitmap is sized to the client area, and made again when that size
            // changes.
            if (offscreenBitmap == null || offscreenBitmap.Size != this.ClientSize)
            {
                if (offscreenBitmap != null)
                    offscreenBitmap.Dispose();
                offscreenBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            }

            //get off screen bitmap
            Graphics g = Graphics.FromImage(offscreenBitmap);

            g.Clear(BackColor);
            Brush backbrush;

            // A pushed button always gets a light gray background, whatever
            // OverrideBackgroundColor says.
            if (!pushed)
            {
                if (overrideBackgroundColor)
                {
                    backbrush = new System.Drawing.SolidBrush(BackColor);
                }
                else
                {
                    // Without OverrideBackgroundColor this reads Parent.BackColor, so the button
                    // must have a parent when it paints.
                    backbrush = new System.Drawing.SolidBrush(Parent.BackColor);
                }
            }
            else
            {
                backbrush = new System.Drawing.SolidBrush(Color.LightGray);
            }
            g.FillRectangle(backbrush, this.ClientRectangle);
            backbrush.Dispose();

            if (image != null)
            {
                // paint the image around the control
                System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
                // Pixels of the key colour are skipped, so the background brush shows through
                // them.
                ia.SetColorKey(BackgroundImageColor(image), BackgroundImageColor(image));

                // When the control is wider than the image (and over 10 pixels), the image is
                // split into a 5 pixel left edge, a stretched middle and a 5 pixel right edge. For
                // example, a 100 pixel control with a 40 pixel image keeps both 5 pixel edges and
                // stretches the middle 30 pixels to 90.
                if (Width > image.Width && Width > 10)
                {
                    int x = 0;
                    int y = (Height - image.Height) / 2;
                    Rectangle destLeft = new Rectangle(x, y, 5, image.Height);
                    Rectangle destMiddle = new Rectangle(x + 5, y, Width - 10, image.Height);
                    Rectangle destRight = new Rectangle(Width - 5, y, 5, image.Height);

                    //bottom left
                    g.DrawImage(image,
                                destLeft,
                                0,
                                0,
                                5,
                                image.Height,
                                GraphicsUnit.Pixel,
                                ia);

                    //bottom middle, stretched by a transform: libgdiplus ignores the widths
                    //when the source and destination heights are equal
                    g.TranslateTransform(destMiddle.X, destMiddle.Y);
                    g.ScaleTransform((float)destMiddle.Width / (image.Width - 10), 1);
                     g.DrawImage(image,
                                new Rectangle(0, 0, image.Width - 10, image.Height),
                                5,
                                0,
                                image.Width - 10,
                                image.Height,
                                GraphicsUnit.Pixel,
                                ia);
                    g.ResetTransform();

                    //bottom right
                    g.DrawImage(image,
                                destRight,
                                image.Width - 5,
                                0,
                                5,
                                image.Height,
                                GraphicsUnit.Pixel,
                                ia); 
                }
                else
                {
                    //otherwise center the image on the control
                    int x = (this.Width - image.Width) / 2;
                    // If the image is bigger than the control, x and y go negative and the image
                    // is cropped evenly on each side.
                    int y = (this.Height - image.Height) / 2;
                    Rectangle dest = new Rectangle(x,
                                                    y,
                                                    image.Width,
                                                    image.Height);

                    g.DrawImage(image,
                                dest,
                                0,
                                0,
                                image.Width,
                                image.Height,
                                GraphicsUnit.Pixel,
                                ia);
                }
                ia.Dispose();
            }
            else
            {
                //fill with blue in case the client didn't provide an image
                using (Brush blue = new System.Drawing.SolidBrush(Color.Blue))
                    g.FillRectangle(blue, 0,0, this.Width, this.Height);
            }
            g.Dispose();

            //write off screen bitamp to the UI
            e.Graphics.DrawImage(offscreenBitmap, 0, 0);

            Font font = null;
            SolidBrush brush = null;
            // Text style depends on whether the image is the shared SmallBtn or MediumBtn image,
            // and this is a reference comparison. Those buttons get 8 point dark text; all others
            // get 10 point light text.
            IImageService imgSvc = MobileApp.GetServiceMgr().GetService<IImageService>();

            // Draw text if part of the button
            if (this.image != null && (this.Image == imgSvc.SmallBtn || this.Image == imgSvc.MediumBtn))
            {
                if (this.Enabled)
                {
                    font = new Font("Trebuchet MS", 8, FontStyle.Bold);

                    if (this.pushed == true)
                    {
                        brush = new SolidBrush(Color.DarkOrange);
                    }
                    else
                    {
                        brush = new SolidBrush(Color.Black);
                    }
                }
                else
                {
                    font = new Font("Trebuchet MS", 8, FontStyle.Italic);
                    brush = new SolidBrush(Color.Gray);
                }
            }
            else
            {
                if (this.Enabled)
                {
                    font = new Font("Trebuchet MS", 10, FontStyle.Bold);

                    if (this.pushed == true)
                    {
                        brush = new SolidBrush(Color.DarkOrange);
                    }
                    else
                    {
                        brush = new SolidBrush(Color.White);
                    }
                }
                else
                {
                    font = new Font("Trebuchet MS", 10, FontStyle.Italic);
                    brush = new SolidBrush(Color.LightGray);
                }
            }

            SizeF size = e.Graphics.MeasureString(this.Text, font);
            // The text is centred, then shifted 1 pixel right and half a pixel up.
            e.Graphics.DrawString(this.Text, font, brush, (this.Width - size.Width) / 2 + 1, (this.Height - size.Height) / 2 - .5f);
            font.Dispose();
            brush.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole client area from the offscreen bitmap;
        /// painting a background here as well would only add flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //do nothing
        }

        /// <summary>
        /// While pushed, OnPaint uses the gray background and dark orange text. Releasing the mouse
        /// clears this state.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            pushed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pushed = false;
            Invalidate();
        }

    }
}
