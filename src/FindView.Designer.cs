namespace QuateRio.Mobile.Core {
    using System;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using Microsoft.WindowsCE.Forms;
    using System.ComponentModel;
    using System.Drawing;
    
    
    public partial class FindView : System.Windows.Forms.UserControl, QuateRio.Mobile.Core.IFindView {
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.Label recordCount;
        
        private System.Windows.Forms.Label signsFoundLabel;
        
        private QuateRio.Mobile.Core.ImageButton viewBtn;
        
        private QuateRio.Mobile.Core.ImageButton andOrBtn;
        
        private QuateRio.Mobile.Core.ImageButton closeBtn;
        
        private System.Windows.Forms.ComboBox field1;
        
        private System.Windows.Forms.ComboBox oper1;
        
        private System.Windows.Forms.ComboBox filterCombo1;
        
        private System.Windows.Forms.ComboBox oper2;
        
        private System.Windows.Forms.ComboBox field2;
        
        private System.Windows.Forms.ComboBox oper3;
        
        private System.Windows.Forms.ComboBox field3;
        
        private System.Windows.Forms.ComboBox oper4;
        
        private System.Windows.Forms.ComboBox field4;
        
        private System.Windows.Forms.ComboBox oper5;
        
        private System.Windows.Forms.ComboBox field5;
        
        private System.Windows.Forms.PictureBox backgroundImage;
        
        private QuateRio.Mobile.Core.ImageButton magnify1;
        
        private QuateRio.Mobile.Core.ImageButton magnify2;
        
        private QuateRio.Mobile.Core.ImageButton magnify3;
        
        private QuateRio.Mobile.Core.ImageButton magnify4;
        
        private QuateRio.Mobile.Core.ImageButton magnify5;
        
        private QuateRio.Mobile.Core.MobileTextbox filterTextbox1;
        
        private QuateRio.Mobile.Core.IntegerTextBox filterIntegerTextbox1;
        
        private QuateRio.Mobile.Core.DoubleTextBox filterDoubleTextbox1;
        
        private QuateRio.Mobile.Core.MobileDateCtrl filterDateCtrl1;
        
        private QuateRio.Mobile.Core.AutoCompleteTextbox filterAutoCompleteTextbox1;
        
        private QuateRio.Mobile.Core.ImageButton filterAutoBtn1;
        
        private QuateRio.Mobile.Core.ImageButton filterAutoBtn5;
        
        private QuateRio.Mobile.Core.ImageButton filterAutoBtn2;
        
        private QuateRio.Mobile.Core.ImageButton filterAutoBtn4;
        
        private QuateRio.Mobile.Core.AutoCompleteTextbox filterAutoCompleteTextbox5;
        
        private QuateRio.Mobile.Core.MobileDateCtrl filterDateCtrl5;
        
        private QuateRio.Mobile.Core.DoubleTextBox filterDoubleTextbox5;
        
        private QuateRio.Mobile.Core.IntegerTextBox filterIntegerTextbox5;
        
        private QuateRio.Mobile.Core.MobileTextbox filterTextbox5;
        
        private System.Windows.Forms.ComboBox filterCombo5;
        
        private QuateRio.Mobile.Core.AutoCompleteTextbox filterAutoCompleteTextbox2;
        
        private QuateRio.Mobile.Core.MobileDateCtrl filterDateCtrl2;
        
        private QuateRio.Mobile.Core.DoubleTextBox filterDoubleTextbox2;
        
        private QuateRio.Mobile.Core.IntegerTextBox filterIntegerTextbox2;
        
        private QuateRio.Mobile.Core.MobileTextbox filterTextbox2;
        
        private System.Windows.Forms.ComboBox filterCombo2;
        
        private QuateRio.Mobile.Core.ImageButton filterAutoBtn3;
        
        private QuateRio.Mobile.Core.AutoCompleteTextbox filterAutoCompleteTextbox3;
        
        private QuateRio.Mobile.Core.MobileDateCtrl filterDateCtrl3;
        
        private QuateRio.Mobile.Core.DoubleTextBox filterDoubleTextbox3;
        
        private QuateRio.Mobile.Core.IntegerTextBox filterIntegerTextbox3;
        
        private QuateRio.Mobile.Core.MobileTextbox filterTextbox3;
        
        private System.Windows.Forms.ComboBox filterCombo3;
        
        private QuateRio.Mobile.Core.AutoCompleteTextbox filterAutoCompleteTextbox4;
        
        private QuateRio.Mobile.Core.MobileDateCtrl filterDateCtrl4;
        
        private QuateRio.Mobile.Core.DoubleTextBox filterDoubleTextbox4;
        
        private QuateRio.Mobile.Core.IntegerTextBox filterIntegerTextbox4;
        
        private QuateRio.Mobile.Core.MobileTextbox filterTextbox4;
        
        private System.Windows.Forms.ComboBox filterCombo4;
        
        private System.Windows.Forms.PictureBox viewAllBtn;
        
        private System.Windows.Forms.PictureBox clearBtn;
        
        private System.Windows.Forms.PictureBox filterBack1;
        
        private System.Windows.Forms.PictureBox filterBack2;
        
        private System.Windows.Forms.PictureBox filterBack3;
        
        private System.Windows.Forms.PictureBox filterBack4;
        
        private System.Windows.Forms.PictureBox filterBack5;
        
        private MagnifyAdd magnifyAddPressed;
        
        private MagnifyRemove magnifyRemovePressed;
        
        private GridChanged gridUpdated;
        
        private ButtonClickedEventHandler clearBtnPressed;
        
        private ButtonClickedEventHandler andOrBtnPressed;
        
        private ButtonClickedEventHandler viewAllBtnPressed;
        
        private ButtonClickedEventHandler viewBtnPressed;
        
        private ButtonClickedEventHandler closeBtnPressed;
        
        /// <summary>
        /// Only the designer container is disposed here. The background bitmaps are released
        /// separately through UnloadImages.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Each row's value controls share one spot at x 168, and only the one picked at runtime is
        /// shown. TabIndex steps by 10 per row, and the row digit at the end of each name is parsed
        /// by GetCtrlIndex.
        /// </summary>
        private void InitializeComponent() {
            this.recordCount = new System.Windows.Forms.Label();
            this.signsFoundLabel = new System.Windows.Forms.Label();
            this.field1 = new System.Windows.Forms.ComboBox();
            this.oper1 = new System.Windows.Forms.ComboBox();
            this.oper2 = new System.Windows.Forms.ComboBox();
            this.field2 = new System.Windows.Forms.ComboBox();
            this.oper3 = new System.Windows.Forms.ComboBox();
            this.field3 = new System.Windows.Forms.ComboBox();
            this.oper4 = new System.Windows.Forms.ComboBox();
            this.field4 = new System.Windows.Forms.ComboBox();
            this.oper5 = new System.Windows.Forms.ComboBox();
            this.field5 = new System.Windows.Forms.ComboBox();
            this.backgroundImage = new System.Windows.Forms.PictureBox();
            this.filterCombo1 = new System.Windows.Forms.ComboBox();
            this.filterCombo2 = new System.Windows.Forms.ComboBox();
            this.filterCombo3 = new System.Windows.Forms.ComboBox();
            this.filterCombo4 = new System.Windows.Forms.ComboBox();
            this.filterCombo5 = new System.Windows.Forms.ComboBox();
            this.viewAllBtn = new System.Windows.Forms.PictureBox();
            this.clearBtn = new System.Windows.Forms.PictureBox();
            this.filterBack1 = new System.Windows.Forms.PictureBox();
            this.filterAutoBtn5 = new QuateRio.Mobile.Core.ImageButton();
            this.filterAutoCompleteTextbox5 = new QuateRio.Mobile.Core.AutoCompleteTextbox();
            this.filterDateCtrl5 = new QuateRio.Mobile.Core.MobileDateCtrl();
            this.filterDoubleTextbox5 = new QuateRio.Mobile.Core.DoubleTextBox();
            this.filterIntegerTextbox5 = new QuateRio.Mobile.Core.IntegerTextBox();
            this.filterTextbox5 = new QuateRio.Mobile.Core.MobileTextbox();
            this.filterAutoBtn4 = new QuateRio.Mobile.Core.ImageButton();
            this.filterAutoCompleteTextbox4 = new QuateRio.Mobile.Core.AutoCompleteTextbox();
            this.filterDateCtrl4 = new QuateRio.Mobile.Core.MobileDateCtrl();
            this.filterDoubleTextbox4 = new QuateRio.Mobile.Core.DoubleTextBox();
            this.filterIntegerTextbox4 = new QuateRio.Mobile.Core.IntegerTextBox();
            this.filterTextbox4 = new QuateRio.Mobile.Core.MobileTextbox();
            this.filterAutoBtn3 = new QuateRio.Mobile.Core.ImageButton();
            this.filterAutoCompleteTextbox3 = new QuateRio.Mobile.Core.AutoCompleteTextbox();
            this.filterDateCtrl3 = new QuateRio.Mobile.Core.MobileDateCtrl();
            this.filterDoubleTextbox3 = new QuateRio.Mobile.Core.DoubleTextBox();
            this.filterIntegerTextbox3 = new QuateRio.Mobile.Core.IntegerTextBox();
            this.filterTextbox3 = new QuateRio.Mobile.Core.MobileTextbox();
            this.filterAutoBtn2 = new QuateRio.Mobile.Core.ImageButton();
            this.filterAutoCompleteTextbox2 = new QuateRio.Mobile.Core.AutoCompleteTextbox();
            this.filterDateCtrl2 = new QuateRio.Mobile.Core.MobileDateCtrl();
            this.filterDoubleTextbox2 = new QuateRio.Mobile.Core.DoubleTextBox();
            this.filterIntegerTextbox2 = new QuateRio.Mobile.Core.IntegerTextBox();
            this.filterTextbox2 = new QuateRio.Mobile.Core.MobileTextbox();
            this.filterAutoBtn1 = new QuateRio.Mobile.Core.ImageButton();
            this.filterAutoCompleteTextbox1 = new QuateRio.Mobile.Core.AutoCompleteTextbox();
            this.filterDateCtrl1 = new QuateRio.Mobile.Core.MobileDateCtrl();
            this.filterDoubleTextbox1 = new QuateRio.Mobile.Core.DoubleTextBox();
            this.filterIntegerTextbox1 = new QuateRio.Mobile.Core.IntegerTextBox();
            this.filterTextbox1 = new QuateRio.Mobile.Core.MobileTextbox();
            this.magnify5 = new QuateRio.Mobile.Core.ImageButton();
            this.magnify4 = new QuateRio.Mobile.Core.ImageButton();
            this.magnify3 = new QuateRio.Mobile.Core.ImageButton();
            this.magnify2 = new QuateRio.Mobile.Core.ImageButton();
            this.magnify1 = new QuateRio.Mobile.Core.ImageButton();
            this.closeBtn = new QuateRio.Mobile.Core.ImageButton();
            this.andOrBtn = new QuateRio.Mobile.Core.ImageButton();
            this.viewBtn = new QuateRio.Mobile.Core.ImageButton();
            this.filterBack2 = new System.Windows.Forms.PictureBox();
            this.filterBack3 = new System.Windows.Forms.PictureBox();
            this.filterBack4 = new System.Windows.Forms.PictureBox();
            this.filterBack5 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // recordCount
            // 
            this.recordCount.Font = new System.Drawing.Font("Trebuchet MS", 7F, System.Drawing.FontStyle.Bold);
            this.recordCount.ForeColor = System.Drawing.Color.Black;
            this.recordCount.Location = new System.Drawing.Point(65, 150);
            this.recordCount.Name = "recordCount";
            this.recordCount.Size = new System.Drawing.Size(46, 18);
            this.recordCount.Text = "999999";
            // 
            // signsFoundLabel
            // 
            this.signsFoundLabel.Font = new System.Drawing.Font("Trebuchet MS", 7F, System.Drawing.FontStyle.Bold);
            this.signsFoundLabel.ForeColor = System.Drawing.Color.Black;
            this.signsFoundLabel.Location = new System.Drawing.Point(0, 150);
            this.signsFoundLabel.Name = "signsFoundLabel";
            this.signsFoundLabel.Size = new System.Drawing.Size(62, 18);
            this.signsFoundLabel.Text = "RECORDS:";
            this.signsFoundLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // field1
            // 
            this.field1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.field1.Location = new System.Drawing.Point(24, 22);
            this.field1.Name = "field1";
            this.field1.Size = new System.Drawing.Size(74, 19);
            this.field1.TabIndex = 1;
            this.field1.SelectedIndexChanged += new System.EventHandler(this.OnFieldComboChanged);
            // 
            // oper1
            // 
            this.oper1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.oper1.Location = new System.Drawing.Point(100, 22);
            this.oper1.Name = "oper1";
            this.oper1.Size = new System.Drawing.Size(66, 19);
            this.oper1.TabIndex = 2;
            this.oper1.SelectedIndexChanged += new System.EventHandler(this.OnOperatorComboChanged);
            // 
            // oper2
            // 
            this.oper2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.oper2.Location = new System.Drawing.Point(100, 44);
            this.oper2.Name = "oper2";
            this.oper2.Size = new System.Drawing.Size(66, 19);
            this.oper2.TabIndex = 12;
            this.oper2.SelectedIndexChanged += new System.EventHandler(this.OnOperatorComboChanged);
            // 
            // field2
            // 
            this.field2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.field2.Location = new System.Drawing.Point(24, 44);
            this.field2.Name = "field2";
            this.field2.Size = new System.Drawing.Size(74, 19);
            this.field2.TabIndex = 11;
            this.field2.SelectedIndexChanged += new System.EventHandler(this.OnFieldComboChanged);
            // 
            // oper3
            // 
            this.oper3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.oper3.Location = new System.Drawing.Point(100, 66);
            this.oper3.Name = "oper3";
            this.oper3.Size = new System.Drawing.Size(66, 19);
            this.oper3.TabIndex = 22;
            this.oper3.Visible = false;
            this.oper3.SelectedIndexChanged += new System.EventHandler(this.OnOperatorComboChanged);
            // 
            // field3
            // 
            this.field3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.field3.Location = new System.Drawing.Point(24, 66);
            this.field3.Name = "field3";
            this.field3.Size = new System.Drawing.Size(74, 19);
            this.field3.TabIndex = 21;
            this.field3.Visible = false;
            this.field3.SelectedIndexChanged += new System.EventHandler(this.OnFieldComboChanged);
            // 
            // oper4
            // 
            this.oper4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.oper4.Location = new System.Drawing.Point(100, 88);
            this.oper4.Name = "oper4";
            this.oper4.Size = new System.Drawing.Size(66, 19);
            this.oper4.TabIndex = 32;
            this.oper4.Visible = false;
            this.oper4.SelectedIndexChanged += new System.EventHandler(this.OnOperatorComboChanged);
            // 
            // field4
            // 
            this.field4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.field4.Location = new System.Drawing.Point(24, 88);
            this.field4.Name = "field4";
            this.field4.Size = new System.Drawing.Size(74, 19);
            this.field4.TabIndex = 31;
            this.field4.Visible = false;
            this.field4.SelectedIndexChanged += new System.EventHandler(this.OnFieldComboChanged);
            // 
            // oper5
            // 
            this.oper5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.oper5.Location = new System.Drawing.Point(100, 110);
            this.oper5.Name = "oper5";
            this.oper5.Size = new System.Drawing.Size(66, 19);
            this.oper5.TabIndex = 42;
            this.oper5.Visible = false;
            this.oper5.SelectedIndexChanged += new System.EventHandler(this.OnOperatorComboChanged);
            // 
            // field5
            // 
            this.field5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.field5.Location = new System.Drawing.Point(24, 110);
            this.field5.Name = "field5";
            this.field5.Size = new System.Drawing.Size(74, 19);
            this.field5.TabIndex = 41;
            this.field5.Visible = false;
            this.field5.SelectedIndexChanged += new System.EventHandler(this.OnFieldComboChanged);
            // 
            // backgroundImage
            // 
            this.backgroundImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.backgroundImage.Location = new System.Drawing.Point(0, 0);
            this.backgroundImage.Name = "backgroundImage";
            this.backgroundImage.Size = new System.Drawing.Size(240, 250);
            // 
            // filterCombo1
            // 
            this.filterCombo1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCombo1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo1.Location = new System.Drawing.Point(168, 22);
            this.filterCombo1.Name = "filterCombo1";
            this.filterCombo1.Size = new System.Drawing.Size(70, 19);
            this.filterCombo1.TabIndex = 3;
            this.filterCombo1.Visible = false;
            this.filterCombo1.SelectedIndexChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterCombo2
            // 
            this.filterCombo2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCombo2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo2.Location = new System.Drawing.Point(168, 44);
            this.filterCombo2.Name = "filterCombo2";
            this.filterCombo2.Size = new System.Drawing.Size(70, 19);
            this.filterCombo2.TabIndex = 13;
            this.filterCombo2.Visible = false;
            this.filterCombo2.SelectedIndexChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterCombo3
            // 
            this.filterCombo3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCombo3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo3.Location = new System.Drawing.Point(168, 66);
            this.filterCombo3.Name = "filterCombo3";
            this.filterCombo3.Size = new System.Drawing.Size(70, 19);
            this.filterCombo3.TabIndex = 23;
            this.filterCombo3.Visible = false;
            this.filterCombo3.SelectedIndexChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterCombo4
            // 
            this.filterCombo4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCombo4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo4.Location = new System.Drawing.Point(168, 88);
            this.filterCombo4.Name = "filterCombo4";
            this.filterCombo4.Size = new System.Drawing.Size(70, 19);
            this.filterCombo4.TabIndex = 33;
            this.filterCombo4.Visible = false;
            this.filterCombo4.SelectedIndexChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterCombo5
            // 
            this.filterCombo5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterCombo5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterCombo5.Location = new System.Drawing.Point(168, 110);
            this.filterCombo5.Name = "filterCombo5";
            this.filterCombo5.Size = new System.Drawing.Size(70, 19);
            this.filterCombo5.TabIndex = 43;
            this.filterCombo5.Visible = false;
            this.filterCombo5.SelectedIndexChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // viewAllBtn
            // 
            this.viewAllBtn.Location = new System.Drawing.Point(3, 3);
            this.viewAllBtn.Name = "viewAllBtn";
            this.viewAllBtn.Size = new System.Drawing.Size(59, 18);
            this.viewAllBtn.Visible = false;
            // 
            // clearBtn
            // 
            this.clearBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.clearBtn.Location = new System.Drawing.Point(190, 2);
            this.clearBtn.Name = "clearBtn";
            this.clearBtn.Size = new System.Drawing.Size(50, 19);
            this.clearBtn.Visible = false;
            // 
            // filterBack1
            // 
            this.filterBack1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBack1.BackColor = System.Drawing.Color.White;
            this.filterBack1.Location = new System.Drawing.Point(168, 23);
            this.filterBack1.Name = "filterBack1";
            this.filterBack1.Size = new System.Drawing.Size(70, 18);
            this.filterBack1.Visible = false;
            // 
            // filterAutoBtn5
            // 
            this.filterAutoBtn5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoBtn5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(38)))), ((int)(((byte)(39)))));
            this.filterAutoBtn5.DisabledImage = null;
            this.filterAutoBtn5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoBtn5.Image = null;
            this.filterAutoBtn5.Location = new System.Drawing.Point(220, 111);
            this.filterAutoBtn5.Name = "filterAutoBtn5";
            this.filterAutoBtn5.OverrideBackgroundColor = false;
            this.filterAutoBtn5.Size = new System.Drawing.Size(18, 18);
            this.filterAutoBtn5.TabIndex = 49;
            this.filterAutoBtn5.Visible = false;
            // 
            // filterAutoCompleteTextbox5
            // 
            this.filterAutoCompleteTextbox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoCompleteTextbox5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoCompleteTextbox5.Location = new System.Drawing.Point(168, 114);
            this.filterAutoCompleteTextbox5.Name = "filterAutoCompleteTextbox5";
            this.filterAutoCompleteTextbox5.Size = new System.Drawing.Size(50, 18);
            this.filterAutoCompleteTextbox5.TabIndex = 48;
            this.filterAutoCompleteTextbox5.Visible = false;
            this.filterAutoCompleteTextbox5.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            this.filterAutoCompleteTextbox5.EntrySelectedFromLookupScreen += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDateCtrl5
            // 
            this.filterDateCtrl5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateCtrl5.BackColor = System.Drawing.Color.Black;
            this.filterDateCtrl5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDateCtrl5.Location = new System.Drawing.Point(168, 110);
            this.filterDateCtrl5.Name = "filterDateCtrl5";
            this.filterDateCtrl5.Size = new System.Drawing.Size(70, 19);
            this.filterDateCtrl5.TabIndex = 47;
            this.filterDateCtrl5.Visible = false;
            this.filterDateCtrl5.DateTextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDoubleTextbox5
            // 
            this.filterDoubleTextbox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDoubleTextbox5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDoubleTextbox5.Location = new System.Drawing.Point(168, 114);
            this.filterDoubleTextbox5.Name = "filterDoubleTextbox5";
            this.filterDoubleTextbox5.Size = new System.Drawing.Size(70, 18);
            this.filterDoubleTextbox5.TabIndex = 46;
            this.filterDoubleTextbox5.Visible = false;
            this.filterDoubleTextbox5.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterIntegerTextbox5
            // 
            this.filterIntegerTextbox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIntegerTextbox5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterIntegerTextbox5.Location = new System.Drawing.Point(168, 114);
            this.filterIntegerTextbox5.Name = "filterIntegerTextbox5";
            this.filterIntegerTextbox5.Size = new System.Drawing.Size(70, 18);
            this.filterIntegerTextbox5.TabIndex = 45;
            this.filterIntegerTextbox5.Visible = false;
            this.filterIntegerTextbox5.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterTextbox5
            // 
            this.filterTextbox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextbox5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterTextbox5.Location = new System.Drawing.Point(168, 114);
            this.filterTextbox5.Name = "filterTextbox5";
            this.filterTextbox5.Size = new System.Drawing.Size(70, 18);
            this.filterTextbox5.TabIndex = 44;
            this.filterTextbox5.Visible = false;
            this.filterTextbox5.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterAutoBtn4
            // 
            this.filterAutoBtn4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoBtn4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(38)))), ((int)(((byte)(39)))));
            this.filterAutoBtn4.DisabledImage = null;
            this.filterAutoBtn4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoBtn4.Image = null;
            this.filterAutoBtn4.Location = new System.Drawing.Point(220, 89);
            this.filterAutoBtn4.Name = "filterAutoBtn4";
            this.filterAutoBtn4.OverrideBackgroundColor = false;
            this.filterAutoBtn4.Size = new System.Drawing.Size(18, 18);
            this.filterAutoBtn4.TabIndex = 39;
            this.filterAutoBtn4.Visible = false;
            // 
            // filterAutoCompleteTextbox4
            // 
            this.filterAutoCompleteTextbox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoCompleteTextbox4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoCompleteTextbox4.Location = new System.Drawing.Point(168, 92);
            this.filterAutoCompleteTextbox4.Name = "filterAutoCompleteTextbox4";
            this.filterAutoCompleteTextbox4.Size = new System.Drawing.Size(50, 18);
            this.filterAutoCompleteTextbox4.TabIndex = 38;
            this.filterAutoCompleteTextbox4.Visible = false;
            this.filterAutoCompleteTextbox4.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            this.filterAutoCompleteTextbox4.EntrySelectedFromLookupScreen += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDateCtrl4
            // 
            this.filterDateCtrl4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateCtrl4.BackColor = System.Drawing.Color.Black;
            this.filterDateCtrl4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDateCtrl4.Location = new System.Drawing.Point(168, 88);
            this.filterDateCtrl4.Name = "filterDateCtrl4";
            this.filterDateCtrl4.Size = new System.Drawing.Size(70, 19);
            this.filterDateCtrl4.TabIndex = 37;
            this.filterDateCtrl4.Visible = false;
            this.filterDateCtrl4.DateTextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDoubleTextbox4
            // 
            this.filterDoubleTextbox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDoubleTextbox4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDoubleTextbox4.Location = new System.Drawing.Point(168, 92);
            this.filterDoubleTextbox4.Name = "filterDoubleTextbox4";
            this.filterDoubleTextbox4.Size = new System.Drawing.Size(70, 18);
            this.filterDoubleTextbox4.TabIndex = 36;
            this.filterDoubleTextbox4.Visible = false;
            this.filterDoubleTextbox4.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterIntegerTextbox4
            // 
            this.filterIntegerTextbox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIntegerTextbox4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterIntegerTextbox4.Location = new System.Drawing.Point(168, 92);
            this.filterIntegerTextbox4.Name = "filterIntegerTextbox4";
            this.filterIntegerTextbox4.Size = new System.Drawing.Size(70, 18);
            this.filterIntegerTextbox4.TabIndex = 35;
            this.filterIntegerTextbox4.Visible = false;
            this.filterIntegerTextbox4.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterTextbox4
            // 
            this.filterTextbox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextbox4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterTextbox4.Location = new System.Drawing.Point(168, 92);
            this.filterTextbox4.Name = "filterTextbox4";
            this.filterTextbox4.Size = new System.Drawing.Size(70, 18);
            this.filterTextbox4.TabIndex = 34;
            this.filterTextbox4.Visible = false;
            this.filterTextbox4.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterAutoBtn3
            // 
            this.filterAutoBtn3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoBtn3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(38)))), ((int)(((byte)(39)))));
            this.filterAutoBtn3.DisabledImage = null;
            this.filterAutoBtn3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoBtn3.Image = null;
            this.filterAutoBtn3.Location = new System.Drawing.Point(220, 67);
            this.filterAutoBtn3.Name = "filterAutoBtn3";
            this.filterAutoBtn3.OverrideBackgroundColor = false;
            this.filterAutoBtn3.Size = new System.Drawing.Size(18, 18);
            this.filterAutoBtn3.TabIndex = 29;
            this.filterAutoBtn3.Visible = false;
            // 
            // filterAutoCompleteTextbox3
            // 
            this.filterAutoCompleteTextbox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoCompleteTextbox3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoCompleteTextbox3.Location = new System.Drawing.Point(168, 70);
            this.filterAutoCompleteTextbox3.Name = "filterAutoCompleteTextbox3";
            this.filterAutoCompleteTextbox3.Size = new System.Drawing.Size(50, 18);
            this.filterAutoCompleteTextbox3.TabIndex = 28;
            this.filterAutoCompleteTextbox3.Visible = false;
            this.filterAutoCompleteTextbox3.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            this.filterAutoCompleteTextbox3.EntrySelectedFromLookupScreen += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDateCtrl3
            // 
            this.filterDateCtrl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateCtrl3.BackColor = System.Drawing.Color.Black;
            this.filterDateCtrl3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDateCtrl3.Location = new System.Drawing.Point(168, 66);
            this.filterDateCtrl3.Name = "filterDateCtrl3";
            this.filterDateCtrl3.Size = new System.Drawing.Size(70, 19);
            this.filterDateCtrl3.TabIndex = 27;
            this.filterDateCtrl3.Visible = false;
            this.filterDateCtrl3.DateTextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDoubleTextbox3
            // 
            this.filterDoubleTextbox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDoubleTextbox3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDoubleTextbox3.Location = new System.Drawing.Point(168, 70);
            this.filterDoubleTextbox3.Name = "filterDoubleTextbox3";
            this.filterDoubleTextbox3.Size = new System.Drawing.Size(70, 18);
            this.filterDoubleTextbox3.TabIndex = 26;
            this.filterDoubleTextbox3.Visible = false;
            this.filterDoubleTextbox3.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterIntegerTextbox3
            // 
            this.filterIntegerTextbox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIntegerTextbox3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterIntegerTextbox3.Location = new System.Drawing.Point(168, 70);
            this.filterIntegerTextbox3.Name = "filterIntegerTextbox3";
            this.filterIntegerTextbox3.Size = new System.Drawing.Size(70, 18);
            this.filterIntegerTextbox3.TabIndex = 25;
            this.filterIntegerTextbox3.Visible = false;
            this.filterIntegerTextbox3.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterTextbox3
            // 
            this.filterTextbox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextbox3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterTextbox3.Location = new System.Drawing.Point(168, 70);
            this.filterTextbox3.Name = "filterTextbox3";
            this.filterTextbox3.Size = new System.Drawing.Size(70, 18);
            this.filterTextbox3.TabIndex = 24;
            this.filterTextbox3.Visible = false;
            this.filterTextbox3.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterAutoBtn2
            // 
            this.filterAutoBtn2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoBtn2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(38)))), ((int)(((byte)(39)))));
            this.filterAutoBtn2.DisabledImage = null;
            this.filterAutoBtn2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoBtn2.Image = null;
            this.filterAutoBtn2.Location = new System.Drawing.Point(220, 45);
            this.filterAutoBtn2.Name = "filterAutoBtn2";
            this.filterAutoBtn2.OverrideBackgroundColor = false;
            this.filterAutoBtn2.Size = new System.Drawing.Size(18, 18);
            this.filterAutoBtn2.TabIndex = 19;
            this.filterAutoBtn2.Visible = false;
            // 
            // filterAutoCompleteTextbox2
            // 
            this.filterAutoCompleteTextbox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoCompleteTextbox2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoCompleteTextbox2.Location = new System.Drawing.Point(168, 48);
            this.filterAutoCompleteTextbox2.Name = "filterAutoCompleteTextbox2";
            this.filterAutoCompleteTextbox2.Size = new System.Drawing.Size(50, 18);
            this.filterAutoCompleteTextbox2.TabIndex = 18;
            this.filterAutoCompleteTextbox2.Visible = false;
            this.filterAutoCompleteTextbox2.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            this.filterAutoCompleteTextbox2.EntrySelectedFromLookupScreen += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDateCtrl2
            // 
            this.filterDateCtrl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateCtrl2.BackColor = System.Drawing.Color.Black;
            this.filterDateCtrl2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDateCtrl2.Location = new System.Drawing.Point(168, 44);
            this.filterDateCtrl2.Name = "filterDateCtrl2";
            this.filterDateCtrl2.Size = new System.Drawing.Size(70, 19);
            this.filterDateCtrl2.TabIndex = 17;
            this.filterDateCtrl2.Visible = false;
            this.filterDateCtrl2.DateTextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDoubleTextbox2
            // 
            this.filterDoubleTextbox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDoubleTextbox2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDoubleTextbox2.Location = new System.Drawing.Point(168, 48);
            this.filterDoubleTextbox2.Name = "filterDoubleTextbox2";
            this.filterDoubleTextbox2.Size = new System.Drawing.Size(70, 18);
            this.filterDoubleTextbox2.TabIndex = 16;
            this.filterDoubleTextbox2.Visible = false;
            this.filterDoubleTextbox2.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterIntegerTextbox2
            // 
            this.filterIntegerTextbox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIntegerTextbox2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterIntegerTextbox2.Location = new System.Drawing.Point(168, 48);
            this.filterIntegerTextbox2.Name = "filterIntegerTextbox2";
            this.filterIntegerTextbox2.Size = new System.Drawing.Size(70, 18);
            this.filterIntegerTextbox2.TabIndex = 15;
            this.filterIntegerTextbox2.Visible = false;
            this.filterIntegerTextbox2.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterTextbox2
            // 
            this.filterTextbox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextbox2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterTextbox2.Location = new System.Drawing.Point(168, 48);
            this.filterTextbox2.Name = "filterTextbox2";
            this.filterTextbox2.Size = new System.Drawing.Size(70, 18);
            this.filterTextbox2.TabIndex = 14;
            this.filterTextbox2.Visible = false;
            this.filterTextbox2.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterAutoBtn1
            // 
            this.filterAutoBtn1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoBtn1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(38)))), ((int)(((byte)(39)))));
            this.filterAutoBtn1.DisabledImage = null;
            this.filterAutoBtn1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoBtn1.Image = null;
            this.filterAutoBtn1.Location = new System.Drawing.Point(220, 23);
            this.filterAutoBtn1.Name = "filterAutoBtn1";
            this.filterAutoBtn1.OverrideBackgroundColor = false;
            this.filterAutoBtn1.Size = new System.Drawing.Size(18, 18);
            this.filterAutoBtn1.TabIndex = 9;
            this.filterAutoBtn1.Visible = false;
            // 
            // filterAutoCompleteTextbox1
            // 
            this.filterAutoCompleteTextbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterAutoCompleteTextbox1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterAutoCompleteTextbox1.Location = new System.Drawing.Point(168, 26);
            this.filterAutoCompleteTextbox1.Name = "filterAutoCompleteTextbox1";
            this.filterAutoCompleteTextbox1.Size = new System.Drawing.Size(50, 18);
            this.filterAutoCompleteTextbox1.TabIndex = 8;
            this.filterAutoCompleteTextbox1.Visible = false;
            this.filterAutoCompleteTextbox1.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            this.filterAutoCompleteTextbox1.EntrySelectedFromLookupScreen += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDateCtrl1
            // 
            this.filterDateCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDateCtrl1.BackColor = System.Drawing.Color.Black;
            this.filterDateCtrl1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDateCtrl1.Location = new System.Drawing.Point(168, 22);
            this.filterDateCtrl1.Name = "filterDateCtrl1";
            this.filterDateCtrl1.Size = new System.Drawing.Size(70, 19);
            this.filterDateCtrl1.TabIndex = 7;
            this.filterDateCtrl1.Visible = false;
            this.filterDateCtrl1.DateTextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterDoubleTextbox1
            // 
            this.filterDoubleTextbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterDoubleTextbox1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterDoubleTextbox1.Location = new System.Drawing.Point(168, 26);
            this.filterDoubleTextbox1.Name = "filterDoubleTextbox1";
            this.filterDoubleTextbox1.Size = new System.Drawing.Size(70, 18);
            this.filterDoubleTextbox1.TabIndex = 6;
            this.filterDoubleTextbox1.Visible = false;
            this.filterDoubleTextbox1.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterIntegerTextbox1
            // 
            this.filterIntegerTextbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterIntegerTextbox1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterIntegerTextbox1.Location = new System.Drawing.Point(168, 26);
            this.filterIntegerTextbox1.Name = "filterIntegerTextbox1";
            this.filterIntegerTextbox1.Size = new System.Drawing.Size(70, 18);
            this.filterIntegerTextbox1.TabIndex = 5;
            this.filterIntegerTextbox1.Visible = false;
            this.filterIntegerTextbox1.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // filterTextbox1
            // 
            this.filterTextbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterTextbox1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.filterTextbox1.Location = new System.Drawing.Point(168, 26);
            this.filterTextbox1.Name = "filterTextbox1";
            this.filterTextbox1.Size = new System.Drawing.Size(70, 18);
            this.filterTextbox1.TabIndex = 4;
            this.filterTextbox1.Visible = false;
            this.filterTextbox1.TextChanged += new System.EventHandler(this.OnFilterValueChanged);
            // 
            // magnify5
            // 
            this.magnify5.BackColor = System.Drawing.Color.Black;
            this.magnify5.DisabledImage = null;
            this.magnify5.Image = null;
            this.magnify5.Location = new System.Drawing.Point(2, 110);
            this.magnify5.Name = "magnify5";
            this.magnify5.OverrideBackgroundColor = false;
            this.magnify5.Size = new System.Drawing.Size(20, 20);
            this.magnify5.TabIndex = 40;
            this.magnify5.Click += new System.EventHandler(this.OnMagnify5);
            // 
            // magnify4
            // 
            this.magnify4.BackColor = System.Drawing.Color.Black;
            this.magnify4.DisabledImage = null;
            this.magnify4.Image = null;
            this.magnify4.Location = new System.Drawing.Point(2, 88);
            this.magnify4.Name = "magnify4";
            this.magnify4.OverrideBackgroundColor = false;
            this.magnify4.Size = new System.Drawing.Size(20, 20);
            this.magnify4.TabIndex = 30;
            this.magnify4.Click += new System.EventHandler(this.OnMagnify4);
            // 
            // magnify3
            // 
            this.magnify3.BackColor = System.Drawing.Color.Black;
            this.magnify3.DisabledImage = null;
            this.magnify3.Image = null;
            this.magnify3.Location = new System.Drawing.Point(2, 66);
            this.magnify3.Name = "magnify3";
            this.magnify3.OverrideBackgroundColor = false;
            this.magnify3.Size = new System.Drawing.Size(20, 20);
            this.magnify3.TabIndex = 20;
            this.magnify3.Click += new System.EventHandler(this.OnMagnify3);
            // 
            // magnify2
            // 
            this.magnify2.BackColor = System.Drawing.Color.Black;
            this.magnify2.DisabledImage = null;
            this.magnify2.Image = null;
            this.magnify2.Location = new System.Drawing.Point(2, 44);
            this.magnify2.Name = "magnify2";
            this.magnify2.OverrideBackgroundColor = false;
            this.magnify2.Size = new System.Drawing.Size(20, 20);
            this.magnify2.TabIndex = 10;
            this.magnify2.Click += new System.EventHandler(this.OnMagnify2);
            // 
            // magnify1
            // 
            this.magnify1.BackColor = System.Drawing.Color.Black;
            this.magnify1.DisabledImage = null;
            this.magnify1.Image = null;
            this.magnify1.Location = new System.Drawing.Point(2, 22);
            this.magnify1.Name = "magnify1";
            this.magnify1.OverrideBackgroundColor = false;
            this.magnify1.Size = new System.Drawing.Size(20, 20);
            this.magnify1.TabIndex = 0;
            this.magnify1.Click += new System.EventHandler(this.OnMagnify1);
            // 
            // closeBtn
            // 
            this.closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.closeBtn.DisabledImage = null;
            this.closeBtn.Image = null;
            this.closeBtn.Location = new System.Drawing.Point(180, 146);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.OverrideBackgroundColor = false;
            this.closeBtn.Size = new System.Drawing.Size(60, 20);
            this.closeBtn.TabIndex = 51;
            this.closeBtn.Text = "Close";
            // 
            // andOrBtn
            // 
            this.andOrBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.andOrBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.andOrBtn.DisabledImage = null;
            this.andOrBtn.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.andOrBtn.Image = null;
            this.andOrBtn.Location = new System.Drawing.Point(144, 2);
            this.andOrBtn.Name = "andOrBtn";
            this.andOrBtn.OverrideBackgroundColor = false;
            this.andOrBtn.Size = new System.Drawing.Size(43, 15);
            this.andOrBtn.TabIndex = 52;
            this.andOrBtn.Click += new System.EventHandler(this.OnAndOrClick);
            // 
            // viewBtn
            // 
            this.viewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.viewBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
            this.viewBtn.DisabledImage = null;
            this.viewBtn.Image = null;
            this.viewBtn.Location = new System.Drawing.Point(120, 146);
            this.viewBtn.Name = "viewBtn";
            this.viewBtn.OverrideBackgroundColor = false;
            this.viewBtn.Size = new System.Drawing.Size(60, 20);
            this.viewBtn.TabIndex = 50;
            this.viewBtn.Text = "View";
            // 
            // filterBack2
            // 
            this.filterBack2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBack2.BackColor = System.Drawing.Color.White;
            this.filterBack2.Location = new System.Drawing.Point(168, 45);
            this.filterBack2.Name = "filterBack2";
            this.filterBack2.Size = new System.Drawing.Size(70, 18);
            this.filterBack2.Visible = false;
            // 
            // filterBack3
            // 
            this.filterBack3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBack3.BackColor = System.Drawing.Color.White;
            this.filterBack3.Location = new System.Drawing.Point(168, 67);
            this.filterBack3.Name = "filterBack3";
            this.filterBack3.Size = new System.Drawing.Size(70, 18);
            this.filterBack3.Visible = false;
            // 
            // filterBack4
            // 
            this.filterBack4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBack4.BackColor = System.Drawing.Color.White;
            this.filterBack4.Location = new System.Drawing.Point(168, 89);
            this.filterBack4.Name = "filterBack4";
            this.filterBack4.Size = new System.Drawing.Size(70, 18);
            this.filterBack4.Visible = false;
            // 
            // filterBack5
            // 
            this.filterBack5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.filterBack5.BackColor = System.Drawing.Color.White;
            this.filterBack5.Location = new System.Drawing.Point(168, 111);
            this.filterBack5.Name = "filterBack5";
            this.filterBack5.Size = new System.Drawing.Size(70, 18);
            this.filterBack5.Visible = false;
            // 
            // FindView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.filterBack5);
            this.Controls.Add(this.filterBack4);
            this.Controls.Add(this.filterBack3);
            this.Controls.Add(this.filterBack2);
            this.Controls.Add(this.filterBack1);
            this.Controls.Add(this.clearBtn);
            this.Controls.Add(this.viewAllBtn);
            this.Controls.Add(this.filterAutoBtn5);
            this.Controls.Add(this.filterAutoCompleteTextbox5);
            this.Controls.Add(this.filterDateCtrl5);
            this.Controls.Add(this.filterDoubleTextbox5);
            this.Controls.Add(this.filterIntegerTextbox5);
            this.Controls.Add(this.filterTextbox5);
            this.Controls.Add(this.filterCombo5);
            this.Controls.Add(this.filterAutoBtn4);
            this.Controls.Add(this.filterAutoCompleteTextbox4);
            this.Controls.Add(this.filterDateCtrl4);
            this.Controls.Add(this.filterDoubleTextbox4);
            this.Controls.Add(this.filterIntegerTextbox4);
            this.Controls.Add(this.filterTextbox4);
            this.Controls.Add(this.filterCombo4);
            this.Controls.Add(this.filterAutoBtn3);
            this.Controls.Add(this.filterAutoCompleteTextbox3);
            this.Controls.Add(this.filterDateCtrl3);
            this.Controls.Add(this.filterDoubleTextbox3);
            this.Controls.Add(this.filterIntegerTextbox3);
            this.Controls.Add(this.filterTextbox3);
            this.Controls.Add(this.filterCombo3);
            this.Controls.Add(this.filterAutoBtn2);
            this.Controls.Add(this.filterAutoCompleteTextbox2);
            this.Controls.Add(this.filterDateCtrl2);
            this.Controls.Add(this.filterDoubleTextbox2);
            this.Controls.Add(this.filterIntegerTextbox2);
            this.Controls.Add(this.filterTextbox2);
            this.Controls.Add(this.filterCombo2);
            this.Controls.Add(this.filterAutoBtn1);
            this.Controls.Add(this.filterAutoCompleteTextbox1);
            this.Controls.Add(this.filterDateCtrl1);
            this.Controls.Add(this.filterDoubleTextbox1);
            this.Controls.Add(this.filterIntegerTextbox1);
            this.Controls.Add(this.filterTextbox1);
            this.Controls.Add(this.magnify5);
            this.Controls.Add(this.magnify4);
            this.Controls.Add(this.magnify3);
            this.Controls.Add(this.magnify2);
            this.Controls.Add(this.magnify1);
            this.Controls.Add(this.oper5);
            this.Controls.Add(this.field5);
            this.Controls.Add(this.oper4);
            this.Controls.Add(this.field4);
            this.Controls.Add(this.oper3);
            this.Controls.Add(this.field3);
            this.Controls.Add(this.oper2);
            this.Controls.Add(this.field2);
            this.Controls.Add(this.filterCombo1);
            this.Controls.Add(this.oper1);
            this.Controls.Add(this.field1);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.andOrBtn);
            this.Controls.Add(this.viewBtn);
            this.Controls.Add(this.recordCount);
            this.Controls.Add(this.signsFoundLabel);
            this.Controls.Add(this.backgroundImage);
            this.Name = "FindView";
            this.Size = new System.Drawing.Size(240, 250);
            this.ResumeLayout(false);
        }
        
        public event MagnifyAdd MagnifyAddPressed {
            // Synchronized accessors lock the instance while the delegate list is combined, so
            // concurrent subscribe and unsubscribe calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.magnifyAddPressed = ((MagnifyAdd)(Delegate.Combine(this.magnifyAddPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.magnifyAddPressed = ((MagnifyAdd)(Delegate.Remove(this.magnifyAddPressed, value)));
            }
        }
        
        public event MagnifyRemove MagnifyRemovePressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.magnifyRemovePressed = ((MagnifyRemove)(Delegate.Combine(this.magnifyRemovePressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.magnifyRemovePressed = ((MagnifyRemove)(Delegate.Remove(this.magnifyRemovePressed, value)));
            }
        }
        
        /// <summary>
        /// Raised after any filter change or add, so the owner can recount matches and set
        /// RecordCount.
        /// </summary>
        public event GridChanged GridUpdated {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.gridUpdated = ((GridChanged)(Delegate.Combine(this.gridUpdated, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.gridUpdated = ((GridChanged)(Delegate.Remove(this.gridUpdated, value)));
            }
        }
        
        public event ButtonClickedEventHandler ClearBtnPressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.clearBtnPressed = ((ButtonClickedEventHandler)(Delegate.Combine(this.clearBtnPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.clearBtnPressed = ((ButtonClickedEventHandler)(Delegate.Remove(this.clearBtnPressed, value)));
            }
        }
        
        public event ButtonClickedEventHandler AndOrBtnPressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.andOrBtnPressed = ((ButtonClickedEventHandler)(Delegate.Combine(this.andOrBtnPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.andOrBtnPressed = ((ButtonClickedEventHandler)(Delegate.Remove(this.andOrBtnPressed, value)));
            }
        }
        
        public event ButtonClickedEventHandler ViewAllBtnPressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.viewAllBtnPressed = ((ButtonClickedEventHandler)(Delegate.Combine(this.viewAllBtnPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.viewAllBtnPressed = ((ButtonClickedEventHandler)(Delegate.Remove(this.viewAllBtnPressed, value)));
            }
        }
        
        public event ButtonClickedEventHandler ViewBtnPressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.viewBtnPressed = ((ButtonClickedEventHandler)(Delegate.Combine(this.viewBtnPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.viewBtnPressed = ((ButtonClickedEventHandler)(Delegate.Remove(this.viewBtnPressed, value)));
            }
        }
        
        public event ButtonClickedEventHandler CloseBtnPressed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.closeBtnPressed = ((ButtonClickedEventHandler)(Delegate.Combine(this.closeBtnPressed, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.closeBtnPressed = ((ButtonClickedEventHandler)(Delegate.Remove(this.closeBtnPressed, value)));
            }
        }
    }
}
