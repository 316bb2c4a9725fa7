/*
 * Paints a small status strip with a satellite image on the left, an optional GPS image on the
 * right and caption text, and turns a tap into one of two events depending on which half was
 * pressed. Painting goes through an offscreen bitmap filled with the parent's back color, so the
 * control blends with its container, and each image's top-left pixel color is drawn as
 * transparent.
 */
using QuateRio.Mobile.Core;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace QuateRio.Mobile
{
    public class SatelliteControl : Control
    {
        private Image satelliteImage;
        private Image gpsImage;
        /// <summary>
        /// Created at the control's size on its first paint and kept after that; it is not
        /// recreated if the control is resized.
        /// </summary>
        private Bitmap offscreenBitmap;

        public SatelliteControl()
        {
            Size = new System.Drawing.Size(18, 18);
        }

        public Image SatelliteImage
        {
            get { return satelliteImage; }
            set { satelliteImage = value; }
        }

        public Image GpsImage
        {
            get { return gpsImage; }
            set { gpsImage = value; }
        }

        public event ButtonClickedEventHandler SatBtnPressed;
        public event ButtonClickedEventHandler StatusBtnPressed;

        /// <summary>
        /// Returns the image's top-left pixel, which is used as the color key so that color becomes
        /// transparent when drawn; the temporary bitmap copy is disposed before returning.
        /// </summary>
        private Color BackgroundImageColor(Image image)
        {
            using (Bitmap imageBitmap = new Bitmap(image))
                return imageBitmap.GetPixel(0, 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if(offscreenBitmap == null)
                offscreenBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);

            Graphics g = Graphics.FromImage(offscreenBitmap);
            g.Clear(BackColor);

            Rectangle r;

            SolidBrush parentBackgroundBrush = new SolidBrush(this.Parent.BackColor);
            g.FillRectangle(parentBackgroundBrush, ClientRectangle);
            parentBackgroundBrush.Dispose();

            if (satelliteImage != null)
            {
                int left = 1;
                // Centers the image vertically; with the default height 18 and a 14-pixel image,
                // top is 2.
                int top = (Height - satelliteImage.Height)/2;
                
                r = new Rectangle(left, top, satelliteImage.Width, satelliteImage.Height);
                ImageAttributes ia = new ImageAttributes();
                ia.SetColorKey(BackgroundImageColor(satelliteImage), BackgroundImageColor(satelliteImage));
                g.DrawImage(satelliteImage, r, 0, 0, satelliteImage.Width, satelliteImage.Height, GraphicsUnit.Pixel, ia);
                ia.Dispose();

                // The GPS image is drawn only inside the satellite-image branch, so it needs
                // satelliteImage set as well; without a GPS image the right edge stays empty.
                if (gpsImage != null)
                {
                    left = Width - gpsImage.Width;
                    r = new System.Drawing.Rectangle(left, top, gpsImage.Width, gpsImage.Height);
                    ia = new ImageAttributes();
                    ia.SetColorKey(BackgroundImageColor(gpsImage), BackgroundImageColor(gpsImage));
                    g.DrawImage(gpsImage, r, 0, 0, gpsImage.Width, gpsImage.Height, GraphicsUnit.Pixel, ia);
                    ia.Dispose();
                }
                // The buffer is copied to the screen before the caption, so the text is drawn
                // straight onto the screen graphics over the images.
                e.Graphics.DrawImage(offscreenBitmap, 0, 0);

                Font f = new Font("Tahoma", 7, FontStyle.Bold);
                SizeF textSize = e.Graphics.MeasureString(Text, f);
                SolidBrush textBrush = new SolidBrush(Color.Black);

                // A caption of two or more characters starts right at the satellite image's right
                // edge; a single character is shifted 2 pixels further right.
                if (Text.Length > 1)
                    e.Graphics.DrawString(Text, f, textBrush, satelliteImage.Width + 0, ((Height - textSize.Height) / 2) - 0.5f );
                else
                    e.Graphics.DrawString(Text, f, textBrush, satelliteImage.Width + 2, ((Height - textSize.Height) / 2) - 0.5f);
                textBrush.Dispose();
                f.Dispose();
            }
            else
                // Without a satellite image the buffer holds just the parent's color.
                e.Graphics.DrawImage(offscreenBitmap, 0, 0);
            g.Dispose();

            base.OnPaint (e);
        }

        /// <summary>
        /// Left empty so the background is not erased before OnPaint, which covers the client area
        /// from its buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Invalidate();

            // With the default width 18, a tap at an X below 9 raises SatBtnPressed and one at 9
            // or more raises StatusBtnPressed; each event is raised only when it has subscribers.
            if ( e.X < Width/2 ) 
            {
                if( SatBtnPressed != null )
                    SatBtnPressed();
            } 
            else 
            {
                if( StatusBtnPressed != null ) 
                {
                    StatusBtnPressed();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Invalidate();
        }                
    }
}
