/*
 * Shows synchronization progress in labels for status, current action and sync time, a list of
 * past actions and a cancel button. A window timer started in the constructor ticks once a second
 * and forwards each tick to TimerUpdate subscribers until KillTimer or the cancel button disables
 * it. UpdateView hands a stored handler to the navigation service, which leads to UpdateScreen and
 * on to UpdateScreenRequested subscribers.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace QuateRio.Mobile.Core
{

  public class SyncView : System.Windows.Forms.UserControl, ISyncView
  {

	#region Designer Code
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
	  if( disposing && components != null )
	  {
		components.Dispose();
	  }
	  // wndTimer is created outside InitializeComponent and never added to components, so it needs
	  // its own Dispose here.
	  if( disposing )
	  {
		wndTimer.Dispose();
	  }
	  base.Dispose( disposing );
	}

	private void InitializeComponent()
	{
      this.cancelBtn = new ImageButton();
      this.label2 = new System.Windows.Forms.Label();
      this.statusLabel = new System.Windows.Forms.Label();
      this.actionLabel = new System.Windows.Forms.Label();
      this.syncLabel = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.actionList = new System.Windows.Forms.ListBox();
      this.SuspendLayout();
      // 
      // cancelBtn
      // 
      this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		
      this.cancelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(184)))), ((int)(((byte)(187)))));
      this.cancelBtn.DisabledImage = null;
      this.cancelBtn.Image = null;
      this.cancelBtn.Location = new System.Drawing.Point(99, 230);
      this.cancelBtn.Name = "cancelBtn";
      this.cancelBtn.Size = new System.Drawing.Size(42, 18);
      this.cancelBtn.TabIndex = 4;
      this.cancelBtn.Text = "Cancel";
      this.cancelBtn.Click += new System.EventHandler(this.OnCancelBtnClick);
      // 
      // label2
      // 
      this.label2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.label2.Location = new System.Drawing.Point(2, 2);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(34, 14);
      this.label2.Text = "Status:";
      // 
      // statusLabel
      // 
      this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.statusLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.statusLabel.Location = new System.Drawing.Point(38, 2);
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.Size = new System.Drawing.Size(199, 14);
      // 
      // actionLabel
      // 
      this.actionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.actionLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.actionLabel.Location = new System.Drawing.Point(38, 18);
      this.actionLabel.Name = "actionLabel";
      this.actionLabel.Size = new System.Drawing.Size(199, 14);
      // 
      // syncLabel
      // 
      this.syncLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.syncLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.syncLabel.Location = new System.Drawing.Point(56, 214);
      this.syncLabel.Name = "syncLabel";
      this.syncLabel.Size = new System.Drawing.Size(181, 14);
      // 
      // label3
      // 
      this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.label3.Location = new System.Drawing.Point(2, 214);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(52, 14);
      this.label3.Text = "Sync Time:";
      // 
      // actionList
      // 
      this.actionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.actionList.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
      this.actionList.Location = new System.Drawing.Point(2, 34);
      this.actionList.Name = "actionList";
      this.actionList.Size = new System.Drawing.Size(236, 178);
      this.actionList.TabIndex = 11;
      // 
      // SyncView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.actionList);
      this.Controls.Add(this.syncLabel);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.actionLabel);
      this.Controls.Add(this.statusLabel);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cancelBtn);
      this.Name = "SyncView";
      this.Size = new System.Drawing.Size(240, 250);
      this.ResumeLayout(false);

	}
	#endregion

	private ImageButton cancelBtn;
	private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.Label actionLabel;
    private System.Windows.Forms.Label syncLabel;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ListBox actionList;

    /// <summary>
    /// Raised only by OnCancelBtnClick, after the timer has been stopped.
    /// </summary>
    private ButtonClickedEventHandler btnPressed;
    public event ButtonClickedEventHandler CancelBtnPressed
    {
      add { btnPressed += value; }
      remove { btnPressed -= value; }
    }

    private UpdateScreenHandler updateHandler;
    public event UpdateScreenHandler UpdateScreenRequested
    {
      add { updateHandler += value; }
      remove { updateHandler -= value; }
    }

    private TimerUpdateHandler timerHandler;
    public event TimerUpdateHandler TimerUpdate
    {
      add { timerHandler += value; }
      remove { timerHandler -= value; }
    }

    private System.Windows.Forms.Timer wndTimer;
    private INavigationService navigationService;
    private EventHandler handler;

    public SyncView(IImageService imageService, INavigationService navigationService)
    {
      InitializeComponent();
      this.navigationService = navigationService;
      // Created once and kept, so every UpdateView call hands the navigation service the same
      // delegate instance.
      handler = new EventHandler(UpdateScreen);
      wndTimer = new System.Windows.Forms.Timer();
      // The timer starts at once, possibly before anyone subscribes; TimerTick ignores ticks while
      // timerHandler is null.
      wndTimer.Interval = 1000;
      wndTimer.Tick += new EventHandler(this.TimerTick);
      wndTimer.Enabled = true;
      // Set after InitializeComponent, which had left the button image null.
      cancelBtn.Image = imageService.SmallBtn;
    }

    public string Status
    {
      get 
      {
        return statusLabel.Text;
      }
      set
      {
        statusLabel.Text = value;
      }
    }

    public string Action
    {
      get { return actionLabel.Text; }
      set { actionLabel.Text = value; }
    }

    public string SyncTime
    {
      get { return syncLabel.Text; }
      set { syncLabel.Text = value; }
    }

    public void KillTimer()
    {
      wndTimer.Enabled = false;
    }

    public void AddAction(string newAction)
    {
        actionList.Items.Add(newAction); 
        // Scrolls so the newest item becomes the top visible row: with 12 items, TopIndex becomes
        // 11.
        actionList.TopIndex = actionList.Items.Count - 1;
        
    }

    public void UpdateView()
    {
        // Invoke on main form
        navigationService.UpdateUI(handler);
    }

    private void UpdateScreen(object sender, EventArgs e)
    {
        // Raises nothing when there are no subscribers.
        if (updateHandler != null)
            updateHandler();
    }
    private void TimerTick(object sender, EventArgs e)
    {
        if (timerHandler != null)
            timerHandler();
    }

    private void OnCancelBtnClick(object sender, EventArgs e)
    {
      // Stopping the timer before notifying means no TimerUpdate follows the cancel; nothing in
      // this class enables it again.
      wndTimer.Enabled = false;

      if (btnPressed != null)
        btnPressed();

    }

  }
}
