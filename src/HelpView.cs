using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Generic help tab.
	/// </summary>
	public class HelpView : System.Windows.Forms.UserControl, IHelpView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The designer sets only the size, background and DPI scaling.
		/// </summary>
		public HelpView()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // HelpView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "HelpView";
            this.Size = new System.Drawing.Size(240, 250);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
