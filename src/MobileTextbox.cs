/*
 * A TextBox that enables the soft input panel on focus when MobileApp.UseSIP allows it, and can
 * mirror a ThruLookupBinding's value as text. A DateTextBox subclass checks its text on
 * Validating: it parses the text with CSLA SmartDate and rewrites it in the mode's fixed pattern.
 * Text that fails to parse cancels validation, selects the text and shows a warning through the
 * IMessageService.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Csla;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
    public class MobileTextbox : TextBox
    {
        public MobileTextbox()
            : base()
        {
            this.GotFocus += new EventHandler(OnGotFocus);
        }

		public void SetLookupBinding(ThruLookupBinding lookupBinding)
		{
			lookupBinding.ValueChanged += new ValueChangedHandler(BindingValueChanged);
		}

		static void OnGotFocus(object sender, EventArgs e)
        {
            if (MobileApp.UseSIP())
            {
                // A new InputPanel is created on each focus; enabling it brings up the soft
                // keyboard.
                InputPanel panel = new InputPanel();
                panel.Enabled = true;
            }
        }

		private void BindingValueChanged(object newValue)
		{
			// A null value clears the box, and any other value is shown through its ToString.
			if (newValue != null)
			{
				//anything is valid on this text box
				this.Text = newValue.ToString();
			}
			else
			{
				this.Text = "";
			}
		}
    }

	public class DateTextBox : MobileTextbox
	{
		private DateTimeMode mode;
		public DateTextBox(DateTimeMode mode)
		{
			this.mode = mode;
			this.Validating += new System.ComponentModel.CancelEventHandler(DateTextBox_Validating);
		}

		private void DateTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TextBox MyTextBox;
			SmartDate sDate;
			IMessageService messageService;

			try
			{
				MyTextBox = (TextBox)sender;
				// Empty text passes validation untouched, so a date can be cleared.
				if (MyTextBox.Text.Length > 0)
				{
					sDate = new SmartDate(MyTextBox.Text);
					//also normalize the format so that the user can type '1/1/82'
					//and have all values stored as '01/01/1982'
					switch (this.mode)
					{
						case DateTimeMode.DateTime:
							sDate.FormatString = "MM'/'dd'/'yy hh:mm tt";
							break;
						case DateTimeMode.Date:
							sDate.FormatString = "MM'/'dd'/'yy";
							break;
						case DateTimeMode.Time:
							sDate.FormatString = "hh:mm tt";
							break;
					}
					// With the yy pattern in Date mode, '1/1/82' is written back as '01/01/82'.
					MyTextBox.Text = sDate.Text;
				}
			}
			catch (Exception)
			{
				// Cancelling keeps focus in the box, and SelectAll lets the next keystroke replace
				// the bad text.
				e.Cancel = true;
				this.SelectAll();
				  messageService = MobileApp.GetServiceMgr().GetService<IMessageService>();
				switch (this.mode)
				{
					case DateTimeMode.DateTime:
							messageService.DisplayMessage("A date time value is expected.\nPlease correct the format and try again.", MessageType.Warning);
						break;
					case DateTimeMode.Date:
							messageService.DisplayMessage("A date value is expected.\nPlease correct the format and try again.", MessageType.Warning);
						break;
					case DateTimeMode.Time:
							messageService.DisplayMessage("A time value is expected.\nPlease correct the format and try again.", MessageType.Warning);
						break;
				}
			}
		}


	}
    
}
