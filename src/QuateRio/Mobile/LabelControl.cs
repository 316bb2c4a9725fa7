using System.Drawing;
using System.Windows.Forms;


namespace QuateRio.Mobile
{
	public class LabelControl : Control
	{
		public LabelControl()
		{			
		}  
        
        protected override void OnPaint( PaintEventArgs paintEvent )
		{			
			// Draws at the client origin with no wrapping or clipping beyond the control bounds.
			paintEvent.Graphics.DrawString( Text, Font, new System.Drawing.SolidBrush( ForeColor ), (float) ClientRectangle.X, (float) ClientRectangle.Y);            
            base.OnPaint (paintEvent);
		}
    }
}
