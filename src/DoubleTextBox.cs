using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace QuateRio.Mobile.Core
{
    public class DoubleTextBox : MobileTextbox
    {
        public DoubleTextBox()
            : base()
        {
            this.Validating += new CancelEventHandler(DoubleTextBox_Validating);
        }

        /// <summary>
        /// Allows only digits, the current culture's decimal separator and negative sign, and
        /// backspace. Pasted text or misplaced signs are caught later in Validating.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Enforce decimal input
            NumberFormatInfo numInfo = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numInfo.NumberDecimalSeparator;
            string negativeSign = numInfo.NegativeSign;
            string keyInput = e.KeyChar.ToString();
            if (Char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(decimalSeparator))
            {
                // Decimal separator is OK
            }
            else if (keyInput.Equals(negativeSign))
            {
                // Negative sign is OK
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else
            {
                // Consume this invalid key
                e.Handled = true;
            }
        }
        private void DoubleTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Cancel the event and select the text to be corrected by the user.
            try
            {
                TextBox dTB = (TextBox)sender;
                if (dTB.Text.Length > 0)
                {
                    // if invalid, throws an exception into the catch
                    Convert.ToDouble(dTB.Text);
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                this.SelectAll();

                IMessageService messageService = MobileApp.GetServiceMgr().GetService<IMessageService>();
                messageService.DisplayMessage("Invalid value", MessageType.Warning);
            }
        }
    }
}
