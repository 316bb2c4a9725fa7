using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Text box that accepts only integer keystrokes and rejects text that does not convert to
    /// Int32 when it loses focus.
    /// </summary>
    public class IntegerTextBox : MobileTextbox
    {
        public IntegerTextBox()
            : base()
        {
            this.Validating += new CancelEventHandler(IntegerTextBox_Validating);

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
            string negativeSign = nfi.NegativeSign;
            string keyInput = e.KeyChar.ToString();

            if (char.IsDigit(e.KeyChar)) return;
            // Only the culture's negative sign is allowed besides digits; its position is not
            // checked here, so "1-2" is caught by Validating.
            if (keyInput.Equals(negativeSign)) return;
            // Character 8 is backspace, so editing still works.
            if (e.KeyChar == 8) return;
            e.Handled = true;
        }

        private void IntegerTextBox_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                // Empty text is accepted as valid; values outside the Int32 range fail conversion
                // and keep focus.
                if (tb.Text.Length > 0)
                {
                    Convert.ToInt32(tb.Text);
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                this.SelectAll();
                IMessageService msgService = MobileApp.GetServiceMgr().GetService<IMessageService>();
                msgService.DisplayMessage("Invalid value", MessageType.Warning);
            }
        }
    }
}
