/*
 * Drives a search form of up to five filter rows, each made of an add/remove button, a field
 * combo, an operator combo and one value control chosen from several that overlap at the same
 * spot. AttachToModel hands the control a field list and a row list; UpdateView then copies the
 * rows into the widgets, choosing the operators and the value control for each row by field type
 * and operator. Edits flow back the other way: each handler writes into the matching row and
 * raises gridUpdated, while add, remove and the buttons are only reported through events. The
 * movingEntries flag is raised whenever the code itself fills the widgets, so the change handlers
 * do not write back into the rows or recurse. Until AttachToModel runs, fieldList and filterRows
 * are null, so UpdateView and every change handler depend on it having been called first.
 */
namespace QuateRio.Mobile.Core {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.WindowsCE.Forms;
    using QuateRio.Mobile.Core;

    public partial class FindView : UserControl, IFindView
    {
        /// <summary>
        /// Passed with a lookup name to the auto-complete manager when a lookup list is fetched;
        /// stays empty until AttachToModel sets it.
        /// </summary>
        private string namespaceName = string.Empty;

        /// <summary>
        /// Used only for its EnabledChanged event, which repaints the background when the input
        /// panel is turned on or off.
        /// </summary>
        private InputPanel sip = new InputPanel();

        #region data
        // buttons
        private List<ImageButton> magnifyButtons = new List<ImageButton>();
        // combobox
        private List<ComboBox> fieldCombos = new List<ComboBox>();
        /// <summary>
        /// Each of these lists holds five entries indexed by row, 0 to 4, in the same order as the
        /// numbered designer controls.
        /// </summary>
        private List<ComboBox> operatorCombos = new List<ComboBox>();
        /// <summary>
        /// Holds, per row, the one value control that currently carries that row's value; entries
        /// are null until CheckFilterCtrl has run for the row.
        /// </summary>
        private List<Control> filterValueCtrls = new List<Control>();
        private List<ComboBox> filterCombos = new List<ComboBox>();
        // filter value controls
        //    there is a list of filter value controls to get the filter value.
        //    the control is dynamic, so we have them all in one list.  Each
        //    control has its own list of other controls - so we can adjust
        //    the visibility with necessary controls
        private List<Control> filterTextboxes = new List<Control>();
        private List<Control> filterIntegerTextBoxes = new List<Control>();
        private List<Control> filterDoubleTextBoxes = new List<Control>();
        private List<Control> filterDateCtrls = new List<Control>();
        private List<AutoCompleteTextbox> filterAutoTextboxes = new List<AutoCompleteTextbox>();
        private List<Control> filterAutoBtns = new List<Control>();
        /// <summary>
        /// White picture boxes that sit behind each row's value control; CheckFilterCtrl sizes them
        /// to the width of the control in use.
        /// </summary>
        private List<PictureBox> filterBkgrnd = new List<PictureBox>();
        #endregion

        #region properties 
        /// <summary>
        /// Setting the count also toggles the View button by comparing text: only the exact string
        /// "0" disables it, so "" or "00" leaves View enabled.
        /// </summary>
        public string RecordCount
        {
            get
            {
                return recordCount.Text;
            }

            set
            {
                recordCount.Text = value;
                if (recordCount.Text == "0")
                {
                    viewBtn.Enabled = false;
                }
                else
                {
                    viewBtn.Enabled = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because everything below reads or changes the
        /// controls it creates.
        /// </summary>
        public FindView(IImageService imageService)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            sip.EnabledChanged += new EventHandler(KeyboardChanged);
            this.imageService = imageService;
            LoadImages();

            // Starts on the portrait bitmap; ScrnPaint switches to the landscape one on the first
            // paint if the screen is wider than tall.
            backgroundImage.Image = imagePortrait;
            viewBtn.Image = imageService.LargeBtn;
            closeBtn.Image = imageService.LargeBtn;

            andOrBtn.Image = imageService.SmallBtn;
            magnify1.Image = imageService.FilterRemove;
            magnify2.Image = imageService.FilterRemove;
            magnify3.Image = imageService.FilterRemove;
            magnify4.Image = imageService.FilterRemove;
            // Row 5 begins with the add image and the others with remove; UpdateMagnifyImages
            // recomputes all five from the row count once a model is attached.
            magnify5.Image = imageService.FilterAdd;

            filterAutoBtn1.Image = imageService.Search;
            filterAutoBtn2.Image = imageService.Search;
            filterAutoBtn3.Image = imageService.Search;
            filterAutoBtn4.Image = imageService.Search;
            filterAutoBtn5.Image = imageService.Search;

            filterAutoBtn1.OverrideBackgroundColor = true;
            filterAutoBtn2.OverrideBackgroundColor = true;
            filterAutoBtn3.OverrideBackgroundColor = true;
            filterAutoBtn4.OverrideBackgroundColor = true;
            filterAutoBtn5.OverrideBackgroundColor = true;

            andOrBtn.OverrideBackgroundColor = true;
            magnify1.OverrideBackgroundColor = true;
            magnify2.OverrideBackgroundColor = true;
            magnify3.OverrideBackgroundColor = true;
            magnify4.OverrideBackgroundColor = true;
            magnify5.OverrideBackgroundColor = true;


            // The per-row lists let a single index address the same row across every kind of
            // control; GetCtrlIndex relies on the trailing digit of each control's Name following
            // this same order.
            magnifyButtons.Add(magnify1);
            magnifyButtons.Add(magnify2);
            magnifyButtons.Add(magnify3);
            magnifyButtons.Add(magnify4);
            magnifyButtons.Add(magnify5);

            fieldCombos.Add(field1);
            fieldCombos.Add(field2);
            fieldCombos.Add(field3);
            fieldCombos.Add(field4);
            fieldCombos.Add(field5);

            operatorCombos.Add(oper1);
            operatorCombos.Add(oper2);
            operatorCombos.Add(oper3);
            operatorCombos.Add(oper4);
            operatorCombos.Add(oper5);

            filterCombos.Add(filterCombo1);
            filterCombos.Add(filterCombo2);
            filterCombos.Add(filterCombo3);
            filterCombos.Add(filterCombo4);
            filterCombos.Add(filterCombo5);

            // The device's combos take only their items (UpdateValues relies on it); the desktop's
            // default style lets any text be typed.
            for (int i = 0; i < 5; i++)
            {
                fieldCombos[i].DropDownStyle = ComboBoxStyle.DropDownList;
                operatorCombos[i].DropDownStyle = ComboBoxStyle.DropDownList;
                filterCombos[i].DropDownStyle = ComboBoxStyle.DropDownList;
            }

            // Value controls are drawn without borders; the white filterBack boxes placed behind
            // them (see CheckFilterCtrl) show around them.
            filterTextbox1.BorderStyle = BorderStyle.None;
            filterTextbox2.BorderStyle = BorderStyle.None;
            filterTextbox3.BorderStyle = BorderStyle.None;
            filterTextbox4.BorderStyle = BorderStyle.None;
            filterTextbox5.BorderStyle = BorderStyle.None;
            filterTextboxes.Add(filterTextbox1);
            filterTextboxes.Add(filterTextbox2);
            filterTextboxes.Add(filterTextbox3);
            filterTextboxes.Add(filterTextbox4);
            filterTextboxes.Add(filterTextbox5);

            filterIntegerTextbox1.BorderStyle = BorderStyle.None;
            filterIntegerTextbox2.BorderStyle = BorderStyle.None;
            filterIntegerTextbox3.BorderStyle = BorderStyle.None;
            filterIntegerTextbox4.BorderStyle = BorderStyle.None;
            filterIntegerTextbox5.BorderStyle = BorderStyle.None;
            filterIntegerTextBoxes.Add(filterIntegerTextbox1);
            filterIntegerTextBoxes.Add(filterIntegerTextbox2);
            filterIntegerTextBoxes.Add(filterIntegerTextbox3);
            filterIntegerTextBoxes.Add(filterIntegerTextbox4);
            filterIntegerTextBoxes.Add(filterIntegerTextbox5);

            filterDoubleTextbox1.BorderStyle = BorderStyle.None;
            filterDoubleTextbox2.BorderStyle = BorderStyle.None;
            filterDoubleTextbox3.BorderStyle = BorderStyle.None;
            filterDoubleTextbox4.BorderStyle = BorderStyle.None;
            filterDoubleTextbox5.BorderStyle = BorderStyle.None;
            filterDoubleTextBoxes.Add(filterDoubleTextbox1);
            filterDoubleTextBoxes.Add(filterDoubleTextbox2);
            filterDoubleTextBoxes.Add(filterDoubleTextbox3);
            filterDoubleTextBoxes.Add(filterDoubleTextbox4);
            filterDoubleTextBoxes.Add(filterDoubleTextbox5);

            filterDateCtrl1.BorderStyle = BorderStyle.None;
            filterDateCtrl2.BorderStyle = BorderStyle.None;
            filterDateCtrl3.BorderStyle = BorderStyle.None;
            filterDateCtrl4.BorderStyle = BorderStyle.None;
            filterDateCtrl5.BorderStyle = BorderStyle.None;
            filterDateCtrls.Add(filterDateCtrl1);
            filterDateCtrls.Add(filterDateCtrl2);
            filterDateCtrls.Add(filterDateCtrl3);
            filterDateCtrls.Add(filterDateCtrl4);
            filterDateCtrls.Add(filterDateCtrl5);

            filterAutoCompleteTextbox1.BorderStyle = BorderStyle.None;
            filterAutoCompleteTextbox2.BorderStyle = BorderStyle.None;
            filterAutoCompleteTextbox3.BorderStyle = BorderStyle.None;
            filterAutoCompleteTextbox4.BorderStyle = BorderStyle.None;
            filterAutoCompleteTextbox5.BorderStyle = BorderStyle.None;
            filterAutoTextboxes.Add(filterAutoCompleteTextbox1);
            filterAutoTextboxes.Add(filterAutoCompleteTextbox2);
            filterAutoTextboxes.Add(filterAutoCompleteTextbox3);
            filterAutoTextboxes.Add(filterAutoCompleteTextbox4);
            filterAutoTextboxes.Add(filterAutoCompleteTextbox5);

            filterAutoBtns.Add(filterAutoBtn1);
            filterAutoBtns.Add(filterAutoBtn2);
            filterAutoBtns.Add(filterAutoBtn3);
            filterAutoBtns.Add(filterAutoBtn4);
            filterAutoBtns.Add(filterAutoBtn5);

            // Attach pairs each auto-complete textbox with the search button of its own row, so
            // the pairs must keep the same index.
            filterAutoCompleteTextbox1.Attach(filterAutoBtn1);
            filterAutoCompleteTextbox2.Attach(filterAutoBtn2);
            filterAutoCompleteTextbox3.Attach(filterAutoBtn3);
            filterAutoCompleteTextbox4.Attach(filterAutoBtn4);
            filterAutoCompleteTextbox5.Attach(filterAutoBtn5);

            filterBkgrnd.Add(filterBack1);
            filterBkgrnd.Add(filterBack2);
            filterBkgrnd.Add(filterBack3);
            filterBkgrnd.Add(filterBack4);
            filterBkgrnd.Add(filterBack5);

            // Seeds five null slots so CheckFilterCtrl can assign by index instead of adding.
            filterValueCtrls.Add(null);
            filterValueCtrls.Add(null);
            filterValueCtrls.Add(null);
            filterValueCtrls.Add(null);
            filterValueCtrls.Add(null);

            // events
            this.Resize += new EventHandler(FindView_Resize);
            // Paint picks the orientation image, and MouseDown on the background stands in for
            // clicks on viewAllBtn and clearBtn, which have no click handlers of their own.
            backgroundImage.Paint += new PaintEventHandler(ScrnPaint);
            backgroundImage.MouseDown += new MouseEventHandler(OnMouseDown);
            viewBtn.Click += new EventHandler(ViewBtnClick);
            closeBtn.Click += new EventHandler(CloseBtnClick);
        }

        #region public methods
        /// <summary>
        /// Only imagePortrait is checked, because both bitmaps are always loaded and released
        /// together; once loaded, later calls (every Resize calls this) return at once.
        /// </summary>
        public void LoadImages()
        {
            if (imagePortrait != null)
                return;

            // High-resolution screens get their own pair of background files from the images
            // directory.
            if (MobileApp.IsScreenHiRes())
            {
                imagePortrait = new Bitmap(DirectoryService.ImagesDir + "findhresportrait.png");
                imageLandscape = new Bitmap(DirectoryService.ImagesDir + "findhreslandscape.png");
            }
            else
            {
                imagePortrait = new Bitmap(DirectoryService.ImagesDir + "findportrait.png");
                imageLandscape = new Bitmap(DirectoryService.ImagesDir + "findlandscape.png");
            }
        }

        /// <summary>
        /// After this the control paints no background until LoadImages runs again (on the next
        /// Resize) and ScrnPaint reassigns an image.
        /// </summary>
        public void UnloadImages()
        {
            if (imagePortrait == null)
                return;

            // The picture box is emptied before the bitmaps are disposed, so it no longer points
            // at a disposed image.
            backgroundImage.Image = null;

            imagePortrait.Dispose();
            imageLandscape.Dispose();

            imagePortrait = null;
            imageLandscape = null;
        }

        /// <summary>
        /// Must be called before UpdateView or any user edit, since both dereference fieldList and
        /// filterRows.
        /// </summary>
        public void AttachToModel(FindFieldInfoList fieldList, FindElementInfoList filterRows, string namespaceName)
        {
            this.fieldList = fieldList;
            this.filterRows = filterRows;
            this.namespaceName = namespaceName;

            filterDateCtrl1.AdjustSize();
            filterDateCtrl2.AdjustSize();
            filterDateCtrl3.AdjustSize();
            filterDateCtrl4.AdjustSize();
            filterDateCtrl5.AdjustSize();

            // The field combos must be filled before UpdateView, because UpdateValues sets each
            // combo's Text and checks whether the combo accepted it, which needs the field names
            // to be in the list.
            SetupFieldCombos();
            UpdateView();
        }

        /// <summary>
        /// The order matters: rows past the count are hidden first, then the add/remove images are
        /// set, then UpdateValues chooses and fills the value control of each remaining row. Being
        /// public, it lets outside code refresh the form after changing filterRows.
        /// </summary>
        public void UpdateView()
        {
            HideShowControls();
            UpdateMagnifyImages();
            UpdateValues();
        }
        #endregion

        #region private methods
        /// <summary>
        /// LoadImages reloads the bitmaps if UnloadImages dropped them; Invalidate followed by
        /// Update forces an immediate repaint so ScrnPaint can choose the image for the new shape.
        /// </summary>
        private void FindView_Resize(object sender, EventArgs e)
        {
            LoadImages();
            backgroundImage.Invalidate();
            backgroundImage.Update();
        }

        /// <summary>
        /// Repaints at once when the input panel is shown or hidden, because that changes the area
        /// the background must cover.
        /// </summary>
        private void KeyboardChanged(object sender, EventArgs e)
        {
            backgroundImage.Invalidate();
            backgroundImage.Update();
        }

        /// <summary>
        /// Picks the background by screen shape, not by control size. A 320 by 240 screen is wider
        /// than tall and gets the landscape image, while 240 by 320 gets portrait. The image is
        /// assigned only when it differs, so a paint does not reassign the bitmap already shown.
        /// </summary>
        private void ScrnPaint(object sender, PaintEventArgs e)
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;

            if (screen.Width > Screen.PrimaryScreen.Bounds.Height)
            {
                if (backgroundImage.Image != imageLandscape)
                {
                    backgroundImage.Image = imageLandscape;
                }
            }
            else
            {
                if (backgroundImage.Image != imagePortrait)
                {
                    backgroundImage.Image = imagePortrait;
                }
            }
        }

        /// <summary>
        /// Gives all five field combos the same list of friendly names in fieldList order; an empty
        /// fieldList leaves them empty. movingEntries is raised because clearing a combo can change
        /// its selected index, and OnFieldComboChanged would otherwise write that change into
        /// filterRows.
        /// </summary>
        private void SetupFieldCombos()
        {
            movingEntries = true;

            int count = fieldList.Count;
            foreach (ComboBox combo in fieldCombos)
            {
                combo.Items.Clear();
                for (int i = 0; i < count; i++)
                {
                    combo.Items.Add(fieldList[i].FriendlyName);
                }
            }
            
            movingEntries = false;
        }

        /// <summary>
        /// A row's magnify button is shown for every index up to and including the row count, so
        /// one extra button past the last row acts as "add". Example: with 2 rows, buttons 1 to 3
        /// and the field and operator combos of rows 1 and 2 are visible. With 5 rows all five
        /// buttons show and none can add. Value controls of rows in use are left to
        /// CheckFilterCtrl.
        /// </summary>
        private void HideShowControls()
        {    
            int rowCount = filterRows.Count;

            for (int i = 0; i < 5; i++)
            {
                magnifyButtons[i].Visible = (i <= rowCount);

                fieldCombos[i].Visible = (i < rowCount);
                operatorCombos[i].Visible = (i < rowCount);

                if (i >= rowCount)
                {
                    filterCombos[i].Visible = false;
                    filterTextboxes[i].Visible = false;
                    filterIntegerTextBoxes[i].Visible = false;
                    filterDoubleTextBoxes[i].Visible = false;
                    filterDateCtrls[i].Visible = false;
                    filterAutoTextboxes[i].Visible = false;
                    filterAutoBtns[i].Visible = false;
                    filterBkgrnd[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Only the button at index rowCount gets the add image. With 0 rows that is button 1; with
        /// 5 rows no index matches, so all show remove.
        /// </summary>
        private void UpdateMagnifyImages()
        {
            int rowCount = filterRows.Count;

            for (int i = 0; i < 5; i++)
            {
                magnifyButtons[i].Image = (i == rowCount) ? imageService.FilterAdd : imageService.FilterRemove;
            }
        }

        /// <summary>
        /// Copies each row of the model into its widgets and rebuilds the operator and value
        /// controls for it. movingEntries is raised because setting Text here fires the same change
        /// events that user edits fire, and those handlers would otherwise write back into
        /// filterRows and call this method again.
        /// </summary>
        private void UpdateValues()
        {
            movingEntries = true;

            int rowCount = filterRows.Count;
            for (int i = 0; i < rowCount; i++)
            {
                fieldCombos[i].Text = filterRows[i].FriendlyFieldName;
                // If the combo rejected the name because it is not among its items, the row's
                // field name is cleared in the model itself, so the model and the combo stay in
                // agreement.
                if (fieldCombos[i].Text != filterRows[i].FriendlyFieldName)
                {
                    filterRows[i].FriendlyFieldName = "";
                    fieldCombos[i].Text = filterRows[i].FriendlyFieldName;
                }

                CheckOperatorCombo(filterRows[i].FriendlyFieldName, operatorCombos[i]);
                // The operator text is set only after CheckOperatorCombo has loaded the list for
                // the field's type, so the matching entry is already there to select.
                operatorCombos[i].Text = FindElementInfo.GetOperatorAsString(filterRows[i].Oper);

                CheckFilterCtrl(filterRows[i].FriendlyFieldName, filterRows[i].Oper, i);

                // Relies on CheckFilterCtrl, just above, having set this row's entry.
                filterValueCtrls[i].Text = filterRows[i].FilterValue;
                // This is an exact type match, so only a control whose runtime type is
                // AutoCompleteTextbox itself gets the buddy image update, not a subclass.
                if (filterValueCtrls[i].GetType() == typeof(AutoCompleteTextbox))
                {
                    ((AutoCompleteTextbox)filterValueCtrls[i]).UpdateBuddyImage();
                }
            }

            UpdateAndOrCtrl();

            movingEntries = false;
        }

        /// <summary>
        /// Loads the operators that fit the field's type, rebuilding the list only when it differs
        /// from what is already there. Lists of 10, 6 and 8 entries are told apart by count alone,
        /// while the two one-item lists also compare their single item. Types that share a list
        /// (Integer, Double and the date types, or Text and Lookup) keep the loaded list, and its
        /// current selection, when switching between them. A type not handled here leaves the combo
        /// unchanged.
        /// </summary>
        private void CheckOperatorCombo(string friendlyName, ComboBox combo)
        {
            FindFieldType fieldType = fieldList.GetFieldTypeByFriendlyName(friendlyName);
            switch (fieldType)
            {
                case FindFieldType.None:
                    // A field of type None offers only the None operator and disables the combo.
                    // It is enabled again when another type rebuilds the list.
                    string STR_NONE = FindElementInfo.GetOperatorAsString(FindElementOperator.None);
                    if ((combo.Items.Count != 1) || ((string)combo.Items[0] != STR_NONE))
                    {
                        combo.Items.Clear();
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.None));
                        combo.Enabled = false;
                    }
                    break;
                case FindFieldType.Boolean:
                    string STR_EQUALS = FindElementInfo.GetOperatorAsString(FindElementOperator.Equals);
                    if ((combo.Items.Count != 1) || ((string)combo.Items[0] != STR_EQUALS))
                    {
                        combo.Items.Clear();
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Equals));
                        combo.Enabled = true;
                    }
                    break;
                case FindFieldType.Integer:
                case FindFieldType.Double:
                case FindFieldType.DateTime:
                case FindFieldType.DateOnly:
                case FindFieldType.TimeOnly:
                    // Example: a combo holding the 8 Text operators, when switched to an Integer
                    // field, has 8 items, not 10, so it is cleared and refilled.
                    if (combo.Items.Count != 10)
                    {
                        combo.Items.Clear();
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.None));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Equals));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.NotEqual));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.LessThan));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.GreaterThan));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.LessEqual));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.GreaterEqual));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Is));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNull));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNotNull));
                        combo.Enabled = true;
                    }
                    break;
                case FindFieldType.Memo:
                    if (combo.Items.Count != 6)
                    {
                        combo.Items.Clear();
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.None));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Contains));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.StartsWith));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Is));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNull));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNotNull));
                        combo.Enabled = true;
                    }
                    break;
                case FindFieldType.Text:
                case FindFieldType.Lookup:
                    if (combo.Items.Count != 8)
                    {
                        combo.Items.Clear();
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.None));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Equals));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.NotEqual));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Contains));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.StartsWith));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.Is));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNull));
                        combo.Items.Add(FindElementInfo.GetOperatorAsString(FindElementOperator.IsNotNull));
                        combo.Enabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows exactly one value control for the row, records it in filterValueCtrls, sizes the
        /// white backing to match, and fills the combo or lookup when one of those was chosen. The
        /// operator Is always uses the combo, whatever the field type.
        /// </summary>
        private void CheckFilterCtrl(string friendlyName, FindElementOperator oper, int index)
        {
            FindFieldType fieldType = fieldList.GetFieldTypeByFriendlyName(friendlyName);

            // With no operator, or no field to take a value, there is no value to enter, so a
            // disabled plain textbox is shown as a placeholder.
            if (oper == FindElementOperator.None || fieldType == FindFieldType.None)
            {
                filterCombos[index].Visible = false;
                filterIntegerTextBoxes[index].Visible = false;
                filterDoubleTextBoxes[index].Visible = false;
                filterDateCtrls[index].Visible = false;
                filterAutoTextboxes[index].Visible = false;
                filterAutoBtns[index].Visible = false;

                filterTextboxes[index].Visible = true;
                filterTextboxes[index].Enabled = false;
                filterBkgrnd[index].Visible = true;
            }
            else if (FindElementOperator.Is == oper)
            {
                filterCombos[index].Visible = true;
                filterIntegerTextBoxes[index].Visible = false;
                filterDoubleTextBoxes[index].Visible = false;
                filterDateCtrls[index].Visible = false;
                filterAutoTextboxes[index].Visible = false;
                filterAutoBtns[index].Visible = false;
                filterTextboxes[index].Visible = false;
                filterBkgrnd[index].Visible = false;
            }
            else
            {
                // In this branch each control is tied to a distinct field type, so at most one of
                // them becomes visible.
                filterCombos[index].Visible = (fieldType == FindFieldType.Boolean);
                filterAutoTextboxes[index].Visible = (fieldType == FindFieldType.Lookup);
                filterAutoBtns[index].Visible = (fieldType == FindFieldType.Lookup);
                filterIntegerTextBoxes[index].Visible = (fieldType == FindFieldType.Integer);
                filterDoubleTextBoxes[index].Visible = (fieldType == FindFieldType.Double);
                filterDateCtrls[index].Visible =
                    (fieldType == FindFieldType.DateTime) ||
                    (fieldType == FindFieldType.DateOnly) ||
                    (fieldType == FindFieldType.TimeOnly);
                filterTextboxes[index].Visible = (fieldType == FindFieldType.Text || fieldType == FindFieldType.Memo);
                filterTextboxes[index].Enabled = true;
                filterBkgrnd[index].Visible = true;
            }

            // The slot is reset first so that a row with no visible value control ends up null.
            // Each later line overwrites it only when its control is visible.
            filterValueCtrls[index] = null;
            filterValueCtrls[index] = (filterCombos[index].Visible) ? filterCombos[index] : filterValueCtrls[index];
            filterValueCtrls[index] = (filterIntegerTextBoxes[index].Visible) ? filterIntegerTextBoxes[index] : filterValueCtrls[index];
            filterValueCtrls[index] = (filterDoubleTextBoxes[index].Visible) ? filterDoubleTextBoxes[index] : filterValueCtrls[index];
            filterValueCtrls[index] = (filterDateCtrls[index].Visible) ? filterDateCtrls[index] : filterValueCtrls[index];
            filterValueCtrls[index] = (filterAutoTextboxes[index].Visible) ? filterAutoTextboxes[index] : filterValueCtrls[index];
            filterValueCtrls[index] = (filterTextboxes[index].Visible) ? filterTextboxes[index] : filterValueCtrls[index];

            // All value controls of a row overlap at the same spot, so the chosen one is brought
            // to the front. The backing takes its width and a fixed height, 36 on high-resolution
            // screens and 18 otherwise. Example: the auto-complete box is 50 wide at x 168, so its
            // backing ends at 218, just before the 18-wide search button at 220.
            if (filterValueCtrls[index].Visible)
            {
                filterValueCtrls[index].BringToFront();
                if (MobileApp.IsScreenHiRes())
                {
                    filterBkgrnd[index].Size = new Size(filterValueCtrls[index].Size.Width, 36);
                }
                else
                {
                    filterBkgrnd[index].Size = new Size(filterValueCtrls[index].Size.Width, 18);
                }
            }
            
            if (filterCombos[index].Visible)
            {
                CheckFieldValueCombo(friendlyName, filterCombos[index]);
            }

            if (filterAutoTextboxes[index].Visible)
            {
                CheckFieldValueAutoTextbox(friendlyName, filterAutoTextboxes[index]);
            }
        }

        /// <summary>
        /// Rebuilt on every call, unlike the operator list. The leading empty item allows "no
        /// value". Boolean fields get Yes and No, and every other field (reached through the Is
        /// operator) gets null and not null. The row's stored value is then selected by text in
        /// UpdateValues.
        /// </summary>
        private void CheckFieldValueCombo(string friendlyName, ComboBox combo)
        {
            FindFieldType fieldType = fieldList.GetFieldTypeByFriendlyName(friendlyName);
            if (fieldType == FindFieldType.Boolean)
            {
                combo.Items.Clear();
                combo.Items.Add("");
                combo.Items.Add("Yes");
                combo.Items.Add("No");
                combo.Enabled = true;
            }
            else
            {
                combo.Items.Clear();
                combo.Items.Add("");
                combo.Items.Add("null");
                combo.Items.Add("not null");
                combo.Enabled = true;
            }
        }

        /// <summary>
        /// With no lookup name, the textbox is set up with no list and empty names. Otherwise the
        /// list is fetched only when the textbox is not already set to this lookup, which avoids a
        /// fetch on every UpdateValues. When the manager returns null, a SimpleLookup for the name
        /// is used instead.
        /// </summary>
        private void CheckFieldValueAutoTextbox(string friendlyName, AutoCompleteTextbox textBox)
        {
            string lookupName = fieldList.GetLookupByFriendlyName(friendlyName);
            if(string.IsNullOrEmpty(lookupName))
            {
                textBox.SetupLookup(null, "", "");
            }
            else if(textBox.LookupType != lookupName)
            {
                IAutoCompleteList list = MobileApp.GetServiceMgr().GetService<IAutoCompleteManager>().GetList(namespaceName, lookupName);
                if(list == null)
                {
                    list = new SimpleLookup(lookupName);
                }
                textBox.SetupLookup(list, namespaceName, lookupName);
            }
        }

        /// <summary>
        /// Reads the row from the last character of the control's Name: "oper3" gives 2 and
        /// "filterAutoCompleteTextbox5" gives 4. A name that does not end in a digit makes
        /// Convert.ToInt32 throw.
        /// </summary>
        int GetCtrlIndex(object sender)
        {
            Control ctrl = (Control)sender;
            return Convert.ToInt32(ctrl.Name.Substring(ctrl.Name.Length - 1, 1)) - 1;
        }

        /// <summary>
        /// The bounds are in the control's parent coordinates, while the mouse point comes from
        /// backgroundImage. They match because backgroundImage sits at (0,0) of this control.
        /// </summary>
        private bool IsPntInCtrl(Control ctrl, int x, int y)
        {
            Rectangle rect = new Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);
            return rect.Contains(x,y);
        }

        /// <summary>
        /// Any operand other than AND shows the OR image.
        /// </summary>
        private void UpdateAndOrCtrl()
        {
            if (filterRows.Operand == Operand.AND)
                andOrBtn.Image = imageService.AndOperand;
            else
                andOrBtn.Image = imageService.OrOperand;
        }

        /// <summary>
        /// Unlike rows 2 to 5, pressing row 1 never moves focus afterwards.
        /// </summary>
        private void OnMagnify1(object sender, EventArgs e)
        {
            HandleMagnifyPressed(0);
        }

        private void OnMagnify2(object sender, EventArgs e)
        {
            if(HandleMagnifyPressed(1))
            {
                field2.Focus();
            }
        }

        private void OnMagnify3(object sender, EventArgs e)
        {
            if (HandleMagnifyPressed(2))
            {
                field3.Focus();
            }
        }

        private void OnMagnify4(object sender, EventArgs e)
        {
            if (HandleMagnifyPressed(3))
            {
                field4.Focus();
            }
        }

        private void OnMagnify5(object sender, EventArgs e)
        {
            if (HandleMagnifyPressed(4))
            {
                field5.Focus();
            }
        }

        /// <summary>
        /// Returns true only when the press added a row. For an existing row with a remove
        /// subscriber, the remove event is raised with the row index and false is returned; no
        /// gridUpdated is raised on that path. Otherwise the add event and gridUpdated are raised,
        /// and the count is compared with its value from before the call. Example: with 2 rows,
        /// pressing button 3 (index 2) takes the add path, and if a subscriber appends to
        /// filterRows the count becomes 3 &gt; 2, so the caller focuses field3.
        /// </summary>
        private bool HandleMagnifyPressed(int index)
        {
            int filterCount = filterRows.Count;
            if (index < filterRows.Count && magnifyRemovePressed != null)
            {
                // remove a search entry
                magnifyRemovePressed(index);
                return false;
            }
            else
            {
                // add a search entry
                if (magnifyAddPressed != null)
                    magnifyAddPressed();
                if (gridUpdated != null)
                    gridUpdated();
                return filterRows.Count > filterCount;
            }
        }
        
        /// <summary>
        /// Writes the chosen field name into its row. A Boolean field also gets the Equals
        /// operator, the only one CheckOperatorCombo offers for that type. UpdateValues then
        /// reloads the operator list and the value control to suit the new field before listeners
        /// are told.
        /// </summary>
        private void OnFieldComboChanged(object sender, EventArgs e)
        {
            // when moving entries, the combo box index changed
            if (movingEntries) return;

            int index = GetCtrlIndex(sender);
            filterRows[index].FriendlyFieldName = fieldCombos[index].Text;
            FindFieldType fieldType = fieldList.GetFieldTypeByFriendlyName(fieldCombos[index].Text);
            if (fieldType == FindFieldType.Boolean)
            {               
                filterRows[index].Oper = FindElementOperator.Equals;
            }

            UpdateValues();

            if (gridUpdated != null)
                gridUpdated();
        }

        /// <summary>
        /// The operator is parsed back from the combo text. UpdateValues is needed because the
        /// operator decides which value control is shown; choosing Is on a Text field, for example,
        /// swaps the textbox for the null / not null combo.
        /// </summary>
        private void OnOperatorComboChanged(object sender, EventArgs e)
        {
            // when moving entries, the combo box index changed
            if (movingEntries) return;

            int index = GetCtrlIndex(sender);
            filterRows[index].Oper = FindElementInfo.GetOperatorFromString(operatorCombos[index].Text);

            UpdateValues();

            if (gridUpdated != null)
                gridUpdated();
        }

        /// <summary>
        /// Every kind of value control is wired here, through text, selection, date and lookup
        /// events alike. The row is found from the sender's name and its Text is stored. No
        /// UpdateValues call is made, since a new value does not change which controls are shown.
        /// </summary>
        private void OnFilterValueChanged(object sender, EventArgs e)
        {
            // when moving entries, the combo box index changed
            if (movingEntries) return;

            int index = GetCtrlIndex(sender);
            filterRows[index].FilterValue = ((Control)sender).Text;

            if (gridUpdated != null)
                gridUpdated();
        }

        private void CloseBtnClick(object sender, EventArgs e)
        {
            if (closeBtnPressed != null)
                closeBtnPressed();
        }

        /// <summary>
        /// The wait cursor is shown while the subscribers run synchronously, then reset to the
        /// default.
        /// </summary>
        private void ViewBtnClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (viewBtnPressed != null)
                viewBtnPressed();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Reached only from the hit test in OnMouseDown, since viewAllBtn has no click handler.
        /// </summary>
        private void OnViewAllClick()
        {
            Cursor.Current = Cursors.WaitCursor;

            if (viewAllBtnPressed != null)
                viewAllBtnPressed();

            Cursor.Current = Cursors.Default;
        }

        private void OnAndOrClick(object sender, EventArgs e)
        {
            if (andOrBtnPressed != null)
                andOrBtnPressed();
        }

        private void OnClearClick()
        {
            if (clearBtnPressed != null)
                clearBtnPressed();
        }

        /// <summary>
        /// Handles taps on the background picture, which lies behind the other controls. A tap
        /// counts as View All or Clear when it falls inside the bounds of those picture boxes, with
        /// View All tested first.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (IsPntInCtrl(viewAllBtn, e.X, e.Y))
            {
                OnViewAllClick();
            }
            else if (IsPntInCtrl(clearBtn, e.X, e.Y))
            {
                OnClearClick();
            }
        }
        #endregion

        #region data members
        /// <summary>
        /// Set once in the constructor. It supplies the button images and the add/remove and AND/OR
        /// images used when refreshing.
        /// </summary>
        private IImageService imageService = null;

        /// <summary>
        /// Owned by this control: loaded by LoadImages and disposed by UnloadImages.
        /// </summary>
        private Bitmap imagePortrait = null;
        private Bitmap imageLandscape = null;

        /// <summary>
        /// Both are null until AttachToModel. filterRows is the model that the handlers write into
        /// and that UpdateValues reads from.
        /// </summary>
        private FindFieldInfoList fieldList = null;
        private FindElementInfoList filterRows = null;

        /// <summary>
        /// Raised while the code itself fills combos and text fields, so the change handlers return
        /// early instead of treating those changes as user edits.
        /// </summary>
        private bool movingEntries = false;
        #endregion
    }
}
