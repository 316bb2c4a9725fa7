/*
 * Paints its Text in ForeColor at the top-left of its client area with a single DrawString call,
 * then runs the base paint.
 */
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
			using (SolidBrush brush = new System.Drawing.SolidBrush( ForeColor ))
				paintEvent.Graphics.DrawString( Text, Font, brush, ClientRectangle.X, ClientRectangle.Y);            
            base.OnPaint (paintEvent);
		}
    }
}
