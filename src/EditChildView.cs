/*
 * A mobile edit screen built on FlexView: AttachModel loads a model into the base view, then
 * searches the resulting Controls for a tab control, labels, a text box, picture boxes and a
 * satellite control, and keeps references to them in fields. Save, Close and the satellite
 * control's two presses are relayed to subscribers as parameterless events. Attachment and MUTCD
 * images are shown in the found picture boxes, with drawn placeholder bitmaps for a missing image
 * or for running out of memory. The fields are filled only by AttachModel, so calls such as SetTab
 * or SetAttachmentImage do nothing before it has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using OpenNETCF.Drawing.Imaging;

namespace QuateRio.Mobile.Core
{
    #region "Delegates"
    #endregion

    /// <summary>
    /// Each public event is raised only from a private handler below after a null check, so a press
    /// with no subscriber does nothing.
    /// </summary>
    public class EditChildView : FlexView, IEditChildView
    {

        #region "Event Properties"
        public event ButtonClickedEventHandler SaveBtnPressed;
        public event ButtonClickedEventHandler CancelBtnPressed;
        public event ButtonClickedEventHandler GPSDialogBtnPressed;
        public event ButtonClickedEventHandler CaptureGPSBtnPressed;
        public event SelectedAttachmentChangedHandler SelectedAttachmentChanged;
        public event ScreenResizeHandler ScreenResize;
        #endregion

        #region "Member Variables"
        private System.ComponentModel.IContainer components;
        private TabControl tabCtrl;
        /// <summary>
        /// Starts as a detached label so SupportCountLabel can be read and written even when
        /// FindLabels finds no matching label; FindLabels swaps in the real one.
        /// </summary>
        private Label supportCountLabel = new Label();
        /// <summary>
        /// Same as the label: a detached default so SatelliteCount works until FindSatelliteBtn
        /// replaces it with the control on the form.
        /// </summary>
        private SatelliteControl satBtn = new SatelliteControl();
        private ImageButton saveBtn;
        private ImageButton cancelBtn;
        private PictureBox attachmentPictureBox;
        private IImageService imageService;
        /// <summary>
        /// Starts empty, so SetMutcdImage called before AttachModel touches no control;
        /// FindPictureCtrls replaces the whole list.
        /// </summary>
        private List<Control> mutcdPictureBoxes = new List<Control>();
        private ChildListviewPresenter attachmentsGrid;
        private MobileTextbox attachmentName;
        #endregion

        #region "Constructors"
        /// <summary>
        /// InitializeComponent must run first because it creates saveBtn and cancelBtn, which are
        /// used on the next lines; imageService is dereferenced at once, so a null argument throws
        /// here.
        /// </summary>
        public EditChildView(IImageService imageService)
        {
            InitializeComponent();

            // Setup the image properties for this class
            saveBtn.Image = imageService.LargeBtn;
            cancelBtn.Image = imageService.LargeBtn;
            this.imageService = imageService;            
        }
        #endregion

        #region "Dispose & Component Designer generated code & Event Handlers"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both 60x20 buttons sit at y 229 in a 240x250 view, at x 120 and 180, so together they
        /// fill the right end of the bottom edge; anchoring Bottom|Right keeps them in that corner
        /// when the view is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.saveBtn = new ImageButton();
            this.cancelBtn = new ImageButton();
            this.SuspendLayout();

            // 
            //saveBtn
            // 
            this.saveBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.saveBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.saveBtn.Location = new System.Drawing.Point(120, 229);            
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(60, 20);
            this.saveBtn.TabIndex = 11;
            this.saveBtn.TabStop = false;
            this.saveBtn.Text = "Save";
            this.saveBtn.Click += new System.EventHandler(this.OnSaveBtnClick);
            //
            //cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.cancelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.cancelBtn.Location = new System.Drawing.Point(180, 229);            
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(60, 20);
            this.cancelBtn.TabIndex = 12;
            this.cancelBtn.TabStop = false;
            this.cancelBtn.Text = "Close";
            this.cancelBtn.Click += new System.EventHandler(this.OnCancelBtnClick);            
            // 
            // EditChildView
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.saveBtn);            
            this.Controls.Add(this.cancelBtn);
            this.Name = "EditChildView";
            this.Size = new System.Drawing.Size(240, 250);
            this.ResumeLayout(false);            
        }
        #endregion

        #region "Public functions"
        /// <summary>
        /// The Find steps run after LoadFlexView so they search whatever controls it leaves in
        /// Controls; FindTabCtrl gets the adding flag because it removes tabs only when a record is
        /// being added.
        /// </summary>
        public void AttachModel(object model, string parentId, string recordset, bool adding, bool linked, IServiceMgr serviceMgr)
        {
            LoadFlexView(model, recordset, adding, linked, serviceMgr);
            FindTabCtrl(adding);
            FindSupportsButton();
            FindLabels();
            FindTextBoxes();
            FindPictureCtrls();
            FindSatelliteBtn();
            // A grid whose binding class name ends with "Attachments" is wired to relay selection
            // changes and stored as attachmentsGrid (with several, the last one wins); it never
            // receives the parent id, while every other grid does unless parentId is null or
            // empty.
            foreach (ChildListviewPresenter childPresenter in childGrids)
            {                
                if (childPresenter.GetBindingClassName().EndsWith("Attachments"))
                {
                    childPresenter.SelectedAttachmentChanged += new SelectedAttachmentChangedHandler(GridSelectedAttachmentChanged);
                    attachmentsGrid = childPresenter;
                    ((BindableListviewControl)childPresenter.GetCtrl()).Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left))));
                }
                else if (!string.IsNullOrEmpty(parentId))
                {
                    childPresenter.SetParentID(parentId);
                }                                
            }
        }

        /// <summary>
        /// Forwards the grid's table name and oid unchanged to SelectedAttachmentChanged
        /// subscribers.
        /// </summary>
        private void GridSelectedAttachmentChanged(string table, int oid)
        {
            if (SelectedAttachmentChanged != null)
            {
                SelectedAttachmentChanged(table, oid);
            }
        }

        public void RefreshAllChildGrids()
        {
            foreach (ChildListviewPresenter child in childGrids)
            {
                child.Refresh();
            }            
        }

        /// <summary>
        /// A null or empty name selects the first tab; otherwise the first tab whose text compares
        /// equal under the current culture is selected, and an unmatched name leaves the selection
        /// as it was. With no tab control found this does nothing.
        /// </summary>
        public void SetTab(string tabName)
        {   
            // Select the tab we are adding or editing
            if (tabCtrl != null)
            {
                if (string.IsNullOrEmpty(tabName))
                {
                    tabCtrl.SelectedIndex = 0;
                }
                else
                {
                    foreach (TabPage tab in tabCtrl.TabPages)
                    {
                        if (tab.Text.CompareTo(tabName) == 0)
                        {
                            tabCtrl.SelectedIndex = tabCtrl.TabPages.IndexOf(tab);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty parentId returns at once and leaves the labels as they were; otherwise
        /// every Label named lblParentID found by FindControls shows the id.
        /// </summary>
        public void SetParentId(string parentId, string recordset)
        {
            if (string.IsNullOrEmpty(parentId))
            {
                return;
            }
            string parentLabelName = "lblParentID";
            List<Control> parentIdLabelList = FindControls(Controls, "Label", parentLabelName, false);
            foreach (Control c in parentIdLabelList)
            {
                c.Text = parentId;
            }
        }

        public void SetCancelButtonText(string newValue)
        {
            cancelBtn.Text = newValue;
        }

        /// <summary>
        /// A null image gives each box its own placeholder sized to that box; a non-null image is
        /// assigned to every box, so all boxes share the one Bitmap instance. Each control found is
        /// cast to PictureBox.
        /// </summary>
        private void SetMUTCDPreview(Bitmap image)
        {
            foreach (Control ctrl in mutcdPictureBoxes)
            {                        
                if (image == null)
                {                    
                    ((PictureBox)ctrl).Image = GetNoPreviewAvailable(ctrl);
                }
                else
                {
                    ((PictureBox)ctrl).Image = image;
                }
            }
        }

        private void SetMUTCDOutOfMemoryError()
        {
            foreach (Control ctrl in mutcdPictureBoxes)
            {                        
                ((PictureBox)ctrl).Image = GetOutOfMemoryPreview(ctrl);
            }
        }

        /// <summary>
        /// The path is first passed through StringUtils.UpdateMUTCDPath, and an empty result shows
        /// the placeholder. OutOfMemoryException must be caught before Exception, since the general
        /// clause would otherwise take it; any other failure, such as a missing or unreadable file,
        /// falls back to the no-preview placeholder.
        /// </summary>
        public void SetMutcdImage(string imagePath)
        {    
            imagePath = StringUtils.UpdateMUTCDPath(imagePath);
            if (string.IsNullOrEmpty(imagePath))
            {                
                SetMUTCDPreview(null);
            }
            else
            {
                try
                {
                    SetMUTCDPreview(new Bitmap(imagePath));
                }
                catch (OutOfMemoryException)
                {
                    SetMUTCDOutOfMemoryError();
                }
                catch (Exception)
                {
                    SetMUTCDPreview(null);
                }                            
            }
        }

        /// <summary>
        /// Does nothing when FindTextBoxes found neither attachment-name text box.
        /// </summary>
        public void DisableAttachmentName()
        {
            if (attachmentName != null)
            {                
                attachmentName.Enabled = false;    
            }
        }
        #endregion

        #region "Public Properties"
        /// <summary>
        /// Reads and writes the text of whichever satellite control satBtn holds at the time, the
        /// found one or the detached default.
        /// </summary>
        public string SatelliteCount
        {
            get
            {
                return satBtn.Text;
            }
            set
            {
                satBtn.Text = value;
            }
        }

        public string SupportCountLabel
        {
            get
            {
                return supportCountLabel.Text;
            }
            set
            {
                supportCountLabel.Text = value;
            }
        }
        #endregion

        #region "Private functions"        
        /// <summary>
        /// When adding, a tab is removed when it holds a ChildListviewCtrl and otherwise only
        /// ImageButton or PictureBox controls; types are matched by short class name. A tab with no
        /// grid, including an empty tab, is kept.
        /// </summary>
        private void FindTabCtrl(bool adding)
        {
            TabControl ctrl = (TabControl)FindControl(Controls, "TabControl", "");
            if (ctrl != null)
            {
                tabCtrl = ctrl;
                if (adding)
                {
                    // Remove any tabs that hold only a child grid
                    // (with image buttons or picture boxes at most)
                    for (int i = 0; i < tabCtrl.TabPages.Count; i++)
                    {
                        TabPage page = this.tabCtrl.TabPages[i];
                        bool hasChildGrid = false;
                        bool hasCustomControls = false;
                        foreach (Control c in page.Controls)
                        {
                            Type ctrlType = c.GetType();
                            if (ctrlType.Name.CompareTo("ChildListviewCtrl") == 0)
                            {
                                hasChildGrid = true;
                            }
                            else
                            {
                                if (ctrlType.Name.CompareTo("ImageButton") != 0 &&
                                    ctrlType.Name.CompareTo("PictureBox") != 0)
                                {
                                    hasCustomControls = true;
                                    // Once any other kind of control is seen the tab will be kept,
                                    // so the remaining controls need no scan.
                                    break;
                                }
                            }
                        }
                        if (hasChildGrid == true && hasCustomControls == false)
                        {
                            tabCtrl.TabPages.RemoveAt(i);
                            // RemoveAt shifts the later pages down one index, so i is stepped back
                            // to examine the page that moved into slot i. Example: pages A, B, C
                            // with B grid-only: at i = 1 B is removed, C becomes index 1, i drops
                            // to 0 and the loop increment brings it back to 1 to check C.
                            i--;
                        }
                    }
                }
            }
        }

        private void FindSupportsButton()
        {
            SetupStandardButton("btnSupports", imageService.Search, imageService.Search);
        }

        /// <summary>
        /// If no lblNumberOfSignsValue label exists, supportCountLabel keeps the label it already
        /// held.
        /// </summary>
        private void FindLabels()
        {
            Label ctrl = (Label)FindControl(Controls, "Label", "lblNumberOfSignsValue");
            if (ctrl != null)
            {
                supportCountLabel = ctrl;
            }
        }

        /// <summary>
        /// The second name is tried only when the first is not found; if neither exists,
        /// attachmentName keeps its earlier value, null at first.
        /// </summary>
        private void FindTextBoxes()
        {
            MobileTextbox ctrl = (MobileTextbox)FindControl(Controls, "MobileTextbox", "txtCarteEdit1");                
            if (ctrl == null)
            {
                ctrl = (MobileTextbox)FindControl(Controls, "MobileTextbox", "txtAttachFilename", false); 
            }
            if (ctrl != null)
            {   
                attachmentName = ctrl;                
            }                        
        }

        /// <summary>
        /// The first pair of names yields a box that is set to stretch on a white background. Only
        /// when neither of those exists is the second pair tried; that box is also anchored on all
        /// four sides and raises ScreenResize whenever it is resized.
        /// </summary>
        private void FindPictureCtrls()
        {
            mutcdPictureBoxes = FindControls(Controls, "PictureBox", "picMUTCD", false);
            PictureBox ctrl = (PictureBox)FindControl(Controls, "PictureBox", "picAttachment");
            if (ctrl == null)
            {
                ctrl = (PictureBox) FindControl(Controls, "PictureBox", "picAttachThumbnail", false);
            }            
            if (ctrl != null)
            {
                attachmentPictureBox = ctrl;
                // Stretching makes the thumbnail fill the box even when the decoded image is not
                // exactly the box's size.
                attachmentPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                attachmentPictureBox.BackColor = Color.White;                         
            }
            else
            {
                ctrl = (PictureBox) FindControl(Controls, "PictureBox", "picAttachment1");
                if (ctrl == null)
                {
                    ctrl = (PictureBox) FindControl(Controls, "PictureBox", "picAttachPreview", false);
                }
                if (ctrl != null)            
                {
                    attachmentPictureBox = ctrl;                    
                    attachmentPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                    attachmentPictureBox.BackColor = Color.White;
                    attachmentPictureBox.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top| System.Windows.Forms.AnchorStyles.Bottom) 
                        | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
                    attachmentPictureBox.Resize += new EventHandler(AttachmentPictureBoxResize);
                }
            }
        }

        void AttachmentPictureBoxResize(object sender, EventArgs e)
        {
            if (ScreenResize != null)
            {
                ScreenResize();
            }
        }

        /// <summary>
        /// The found control gets the GPS and satellite images from imageService; its SatBtnPressed
        /// is relayed as CaptureGPSBtnPressed and its StatusBtnPressed as GPSDialogBtnPressed.
        /// </summary>
        void FindSatelliteBtn()
        {
            SatelliteControl ctrl = (SatelliteControl)FindControl(Controls, "SatelliteControl", "btnSat");
            if (ctrl != null)
            {
                ctrl.GpsImage = imageService.GPS;
                ctrl.SatelliteImage = imageService.Satellite;
                ctrl.SatBtnPressed += new ButtonClickedEventHandler(CaptureGPSBtnClick);
                ctrl.StatusBtnPressed += new ButtonClickedEventHandler(GPSDialogBtnClick);
                satBtn = ctrl;                 
            }            
        }

        private void OnSaveBtnClick(object sender, EventArgs e)
        {
            if (SaveBtnPressed != null)
            {
                SaveBtnPressed();
            }
        }

        private void OnCancelBtnClick(object sender, EventArgs e)
        {
            if (CancelBtnPressed != null)
            {
                CancelBtnPressed();
            }
        }

        private void CaptureGPSBtnClick()
        {
            if (CaptureGPSBtnPressed != null)
            {
                CaptureGPSBtnPressed();
            }
        }

        private void GPSDialogBtnClick()
        {
            if (GPSDialogBtnPressed != null)
            {
                GPSDialogBtnPressed();
            }
        }

        /// <summary>
        /// The thumbnail is decoded at the attachment box's current width and height.
        /// </summary>
        private Bitmap GetScaledThumbnail(string imagePath)
        {
            // Release the database connection first
            // so that we can have a SqlCeDataReader
            // later when get an Attachment by OID
            DbaseConnManager.CloseConnection();
            // Forces a collection before the file is opened and decoded, so memory held by
            // unreachable objects is reclaimed before the thumbnail is allocated.
            GC.Collect();

            // FileMode.Open throws if the file is gone; the caller catches that and shows a
            // placeholder. The return value is computed before the using block disposes the
            // stream.
            using (FileStream fileStream = new FileStream(imagePath, FileMode.Open))
            {
                    IBitmapImage tempImage = ImageUtils.CreateThumbnail(fileStream, new System.Drawing.Size(attachmentPictureBox.Width, attachmentPictureBox.Height));                
                    return ImageUtils.IBitmapImageToBitmap(tempImage);
            }
        }

        /// <summary>
        /// A zero or negative size returns null because a Bitmap cannot be made with such
        /// dimensions. Text is 10 pt when the control is taller than 200 pixels on a hi-res screen
        /// or 100 otherwise, and 7 pt below that.
        /// </summary>
        private static Bitmap GetNoPreviewAvailable(Control ctrl)
        {
            if (ctrl == null || ctrl.Width <= 0 || ctrl.Height <= 0)
            {
                return null;
            }

            Bitmap bitmap = new Bitmap(ctrl.Width, ctrl.Height);

            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);

            Font font = null;

            string previewMessage = "No Preview";

            if (ctrl.Height > (MobileApp.IsScreenHiRes() ? 200 : 100))
            {                
                font = new Font("Tahoma", 10, FontStyle.Regular);
            }
            else
            {
                font = new Font("Tahoma", 7, FontStyle.Regular);
            }            
            
            // Draw a black rectangle around the preview area
            using (Pen pen = new Pen(Color.Black))
                g.DrawRectangle(pen, 0, 0, ctrl.Width - 1, ctrl.Height - 1);
            
            // Get the area that the string takes up in the preview
            SizeF stringSize = g.MeasureString(previewMessage, font);
            
            // Figure it out the left offset
            int x = (int)((ctrl.Width - stringSize.Width) / 2);
            // Centring example: a 240-pixel-wide box and a 60-pixel-wide string give x = (240 -
            // 60) / 2 = 90.
            int y = (int)((ctrl.Height - stringSize.Height) / 2);

            // Draw the string in the center of the preview
            using (SolidBrush brush = new SolidBrush(Color.Black))
                g.DrawString(previewMessage, font, brush, x, y);
            font.Dispose();
            g.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Draws three lines, each centred horizontally by its own measured width, with the same
        /// size guard and font rule as GetNoPreviewAvailable.
        /// </summary>
        private static Bitmap GetOutOfMemoryPreview(Control ctrl)
        {
            if (ctrl == null || ctrl.Width <= 0 || ctrl.Height <= 0)
            {
                return null;
            }

            Bitmap bitmap = new Bitmap(ctrl.Width, ctrl.Height);

            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);

            Font font = null;

            string previewMessage = "Application";

            if (ctrl.Height > (MobileApp.IsScreenHiRes() ? 200 : 100))
            {
                font = new Font("Tahoma", 10, FontStyle.Regular);
            }
            else
            {
                font = new Font("Tahoma", 7, FontStyle.Regular);
            }

            // Draw a black rectangle around the preview area
            using (Pen pen = new Pen(Color.Black))
                g.DrawRectangle(pen, 0, 0, ctrl.Width - 1, ctrl.Height - 1);

            // Get the area that the string takes up in the preview
            SizeF stringSize = g.MeasureString(previewMessage, font);

            // Figure it out the left offset
            int x = (int)((ctrl.Width - stringSize.Width) / 2);
            int y = (int)((ctrl.Height - stringSize.Height) / 2);

            // The start moves up one line height so the middle of three stacked lines lands near
            // the centre. Example: height 100 and line height 12 give a centred y of 44, so the
            // lines are drawn at 32, 44 and 56.
            y = y - (int) stringSize.Height;
            
            // Draw the string in the center of the preview
            SolidBrush brush = new SolidBrush(Color.Black);
            g.DrawString(previewMessage, font, brush, x, y);

            previewMessage = "Memory";
            stringSize = g.MeasureString(previewMessage, font);

            // Figure it out the left offset
            x = (int)((ctrl.Width - stringSize.Width) / 2);
            
            y = y + (int)stringSize.Height;

            // Draw the string in the center of the preview
            g.DrawString(previewMessage, font, brush, x, y);

            previewMessage = "Low";
            stringSize = g.MeasureString(previewMessage, font);

            // Figure it out the left offset
            x = (int)((ctrl.Width - stringSize.Width) / 2);

            y = y + (int)stringSize.Height;
            
            // Draw the string in the center of the preview
            g.DrawString(previewMessage, font, brush, x, y);
            brush.Dispose();
            font.Dispose();
            g.Dispose();

            return bitmap;
        }

        /// <summary>
        /// Shows a wait cursor while working and sets the default cursor back on every path out,
        /// including the early returns.
        /// </summary>
        public void SetAttachmentImage(string imagePath)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (attachmentPictureBox == null)
                {
                    Cursor.Current = Cursors.Default;
                    return;
                }

                // The picture shown so far was made here for this box alone, so it is released
                // before the next one is made.
                Image previous = attachmentPictureBox.Image;
                // The box is cleared before the old image is disposed, so it never holds a
                // disposed image.
                attachmentPictureBox.Image = null;
                if (previous != null)
                {
                    previous.Dispose();
                }

                // An empty path and a missing file both show the no-preview placeholder without
                // attempting to decode.
                if (string.IsNullOrEmpty(imagePath))
                {
                    attachmentPictureBox.Image = GetNoPreviewAvailable(attachmentPictureBox);
                    Cursor.Current = Cursors.Default;
                    return;
                }

                if (!File.Exists(imagePath))
                {
                    attachmentPictureBox.Image = GetNoPreviewAvailable(attachmentPictureBox);
                    Cursor.Current = Cursors.Default;
                    return;
                }

                attachmentPictureBox.Image = GetScaledThumbnail(imagePath);
            }
            catch (OutOfMemoryException)
            {
                // Decoding failures split as in SetMutcdImage: out of memory gets its own
                // placeholder, and any other exception gets the no-preview one.
                attachmentPictureBox.Image = GetOutOfMemoryPreview(attachmentPictureBox);
            }
            catch (Exception)
            {
                attachmentPictureBox.Image = GetNoPreviewAvailable(attachmentPictureBox);
            }

            Cursor.Current = Cursors.Default;  
        }

        /// <summary>
        /// Does nothing when AttachModel found no grid whose binding class name ends with
        /// "Attachments".
        /// </summary>
        public void SetInitialAttachmentImage()
        {
            if (attachmentsGrid != null)
            {
                attachmentsGrid.InitializeListener();
            }
        }
        #endregion
    }
}
