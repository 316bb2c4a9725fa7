using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// LookupSearchView with the selected row's attachment shown under the list.
    /// </summary>
    public class LookupSearchWithAttachView : LookupSearchView, ILookupSearchWithAttachView
    {
        private PictureBox attachmentPictureBox;

        public LookupSearchWithAttachView(IImageService imageService)
            : base(imageService)
        {
            this.SuspendLayout();
            this.grid.Height = 130;
            this.attachmentPictureBox = new PictureBox();
            this.attachmentPictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.attachmentPictureBox.Location = new Point(2, 156);
            this.attachmentPictureBox.Size = new Size(236, 70);
            this.attachmentPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.Controls.Add(this.attachmentPictureBox);
            this.Name = "LookupSearchWithAttachView";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A null or missing path, or a file that is no image, clears the picture.
        /// </summary>
        public void SetAttachmentImage(string imagePath)
        {
            Image old = attachmentPictureBox.Image;
            attachmentPictureBox.Image = null;
            if (old != null)
            {
                old.Dispose();
            }

            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
            {
                return;
            }

            // Loaded from a copy so the file is not kept open.
            using (Bitmap file = new Bitmap(imagePath))
            {
                attachmentPictureBox.Image = new Bitmap(file);
            }
        }
    }
}
