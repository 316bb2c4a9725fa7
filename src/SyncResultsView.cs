/*
 * Shows the errors from a sync as numbered rows, with the selected error's details in a read-only
 * text box below. The view holds no decision logic: selection changes and button clicks are
 * forwarded through events to whoever subscribed, and that listener writes back Details and the
 * button states. AttachModel must be called to fill the list.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
  /// <summary>
  /// This is the view used when there is a problem syncing.
  /// </summary>
  public class SyncResultsView : UserControl, ISyncResultsView
  {
    /// <summary>
    /// Stays null unless components are added, so Dispose checks it first.
    /// </summary>
    private Container components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.errorList = new ListView();
      this.columnHeader3 = new ColumnHeader();
      this.columnHeader2 = new ColumnHeader();
      this.detailsEdit = new TextBox();
      this.removeBtn = new ImageButton();
      this.fixBtn = new ImageButton();
      this.closeBtn = new ImageButton();
      this.SuspendLayout();
      // 
      // errorList
      // 
      this.errorList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
      this.errorList.Columns.Add(this.columnHeader3);
      this.errorList.Columns.Add(this.columnHeader2);
      this.errorList.Font = new Font("Tahoma", 7F, FontStyle.Regular);
      this.errorList.FullRowSelect = true;
      this.errorList.Location = new Point(2, 2);
      this.errorList.Name = "errorList";
      this.errorList.Size = new Size(236, 58);
      this.errorList.TabIndex = 0;
      this.errorList.View = View.Details;
      this.errorList.SelectedIndexChanged += new System.EventHandler(this.OnIndexChanged);
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "#";
      this.columnHeader3.Width = 20;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Problem";
      this.columnHeader2.Width = 198;
      // 
      // detailsEdit
      // 
      this.detailsEdit.AcceptsReturn = true;
      this.detailsEdit.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
      this.detailsEdit.Font = new Font("Tahoma", 7F, FontStyle.Regular);
      this.detailsEdit.Location = new Point(2, 62);
      this.detailsEdit.Multiline = true;
      this.detailsEdit.Name = "detailsEdit";
      this.detailsEdit.ReadOnly = true;
      this.detailsEdit.ScrollBars = ScrollBars.Vertical;
      this.detailsEdit.Size = new Size(236, 165);
      this.detailsEdit.TabIndex = 1;
      // 
      // removeBtn
      // 
      this.removeBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.removeBtn.BackColor = Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
      this.removeBtn.DisabledImage = null;
      this.removeBtn.Image = null;
      this.removeBtn.Location = new Point(50, 231);
      this.removeBtn.Name = "removeBtn";
      this.removeBtn.Size = new Size(124, 18);
      this.removeBtn.TabIndex = 3;
      this.removeBtn.Text = "Remove From Device";
      this.removeBtn.Click += new System.EventHandler(this.OnRemoveBtnClick);
      // 
      // fixBtn
      // 
      this.fixBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.fixBtn.BackColor = Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
      this.fixBtn.DisabledImage = null;
      this.fixBtn.Image = null;
      this.fixBtn.Location = new Point(2, 231);
      this.fixBtn.Name = "fixBtn";
      this.fixBtn.Size = new Size(42, 18);
      this.fixBtn.TabIndex = 2;
      this.fixBtn.Text = "Go To";
      this.fixBtn.Click += new System.EventHandler(this.OnFixBtnClick);
      // 
      // closeBtn
      // 
      this.closeBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.closeBtn.BackColor = Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
      this.closeBtn.DisabledImage = null;
      this.closeBtn.Image = null;
      this.closeBtn.Location = new Point(180, 229);
      this.closeBtn.Name = "closeBtn";
      this.closeBtn.Size = new Size(60, 20);
      this.closeBtn.TabIndex = 4;
      this.closeBtn.Text = "Close";
      this.closeBtn.Click += new System.EventHandler(this.OnCloseBtnClick);
      // 
      // SyncResultsView
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.BackColor = Color.White;
      this.Controls.Add(this.removeBtn);
      this.Controls.Add(this.fixBtn);
      this.Controls.Add(this.closeBtn);
      this.Controls.Add(this.detailsEdit);
      this.Controls.Add(this.errorList);
      this.Name = "SyncResultsView";
      this.Size = new Size(240, 250);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// This occurs when the goto button is pressed.
    /// </summary>
    public event ButtonClickedEventHandler GotoBtnPressed;
    /// <summary>
    /// This occurs when the close button is pressed.
    /// </summary>
    public event ButtonClickedEventHandler CloseBtnPressed;
    /// <summary>
    /// This occurs when the delete button is pressed.
    /// </summary>
    public event ButtonClickedEventHandler DeleteBtnPressed;
    /// <summary>
    /// This occurs when a new row is selected.
    /// </summary>
    public event ComboSelectedIndexChangedEventHandler RowChanged;

    private ListView errorList;
    private TextBox detailsEdit;
    private ImageButton closeBtn;
    private ImageButton fixBtn;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ImageButton removeBtn;

    /// <summary>
    /// Constructor.
    /// </summary>
    public SyncResultsView(IImageService imageService)
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Images are set after InitializeComponent, because that call is what creates the buttons.
      closeBtn.Image = imageService.LargeBtn;
      fixBtn.Image = imageService.SmallBtn;
      removeBtn.Image = imageService.SmallBtn;
    }

    /// <summary>
    /// Set the initial focus.
    /// </summary>
    public void SetInitialFocus()
    {
      errorList.Focus();
    }

    /// <summary>
    /// Attach the model...the results of the sync
    /// </summary>
    public void AttachModel(SyncResults results)
    {
      // Every element must be a SyncError, or the cast in the loop throws InvalidCastException.
      System.Collections.ArrayList list = results.GetList();
      errorList.Items.Clear();
      SyncError e;
      // Row numbers start at 1, so three errors show as rows "1", "2" and "3" beside their
      // summaries.
      int cnt = 1;
      string[] columns;

      foreach (object obj in list)
      {
        e = (SyncError)obj;
        columns = new string[2];
        columns[0] = cnt.ToString();
        columns[1] = e.Summary;
        errorList.Items.Add(new ListViewItem(columns));
        cnt++;
      }
      // Selecting the first row makes SelectedRow return 0 at once, so a listener can show that
      // error's details without a tap.
      if (errorList.Items.Count > 0)
      {
        errorList.Items[0].Selected = true;
      }
    }

    /// <summary>
    /// Get the row in the listview selected.  -1 indicates nothing is selected.
    /// </summary>
    public int SelectedRow
    {
      get
      {
        int selectedIndex = -1;
        // With several rows selected, only the first selected index is reported.
        if (errorList.SelectedIndices.Count > 0)
        {
          selectedIndex = errorList.SelectedIndices[0];
        }
        return selectedIndex;
      }
    }

    /// <summary>
    /// Get or set the state of the "Go To" button.
    /// </summary>
    public bool GoToBtnState
    {
      get { return fixBtn.Enabled; }
      set { fixBtn.Enabled = value; }
    }

    /// <summary>
    /// Get or set the state of the "Delete" button.
    /// </summary>
    public bool DeleteBtnState
    {
      get { return removeBtn.Enabled; }
      set { removeBtn.Enabled = value; }
    }

    /// <summary>
    /// Get or set the actual sync error details.
    /// </summary>
    public string Details
    {
      get { return detailsEdit.Text; }
      set { detailsEdit.Text = value; }
    }

    private void OnIndexChanged(object sender, System.EventArgs e)
    {
      // An event with no subscribers is null, so each handler checks before raising it.
      if (RowChanged != null)
      {
        RowChanged(SelectedRow);
      }
    }

    private void OnFixBtnClick(object sender, System.EventArgs e)
    {
      if (GotoBtnPressed != null)
      {
        // The wait cursor covers only the handler call, and only when a handler is attached.
        Cursor.Current = Cursors.WaitCursor;
        GotoBtnPressed();
        Cursor.Current = Cursors.Default;
      }
    }

    private void OnCloseBtnClick(object sender, System.EventArgs e)
    {
      if (CloseBtnPressed != null)
      {
        // No wait cursor here, unlike the other buttons.
        CloseBtnPressed();
      }
    }

    private void OnRemoveBtnClick(object sender, System.EventArgs e)
    {
      if (DeleteBtnPressed != null)
      {
        Cursor.Current = Cursors.WaitCursor;
        DeleteBtnPressed();
        Cursor.Current = Cursors.Default;
      }
    }
  }
}
