using System;
using System.Windows.Forms;
using System.ComponentModel;
using Csla;
using QuateRio.Mobile.Core;
#if !NETCF // Compact Framework does not support .NET serialization
#endif

namespace QuateRio.Mobile.Core
{
    public class MobileTimeCtrl : ComboBox
    {
        public MobileTimeCtrl()
        {
            this.GotFocus += new EventHandler(OnGotFocus);
            this.Validating += new CancelEventHandler(MobileTimeCtrl_Validating);
            this.DropDownStyle = ComboBoxStyle.DropDown;

            #region Fill with valid times

            int interval = Settings.GetIntegerSetting("TimeCtrlInterval", 2);
            int start = Settings.GetIntegerSetting("TimeCtrlStart");
            int end = Settings.GetIntegerSetting("TimeCtrlEnd");
            int cnt = 0;

            // If "end" is missing or zero, fill list with entire day
            if (end == 0)
            {
                if (interval == 0)
                    cnt = 288;
                else if (interval == 1)
                    cnt = 144;
                else
                    cnt = 96;
            }
            else
            {   // Only include hours between start and end
                if (interval == 0)
                    cnt = ((end - start) * 12) + 1;
                else if (interval == 1)
                    cnt = ((end - start) * 6) + 1;
                else
                    cnt = ((end - start) * 4) + 1;
            }

            DateTime curTime = new DateTime(2012, 1, 1, start, 0, 0);

            for (int i = 0; i < cnt; i++)
            {
                this.Items.Add(curTime.ToString("hh:mm tt"));

                if (interval == 0)          // 5 minutes
                    curTime = curTime.Add(new TimeSpan(0, 5, 0));
                else if (interval == 1)     // 10 minutes
                    curTime = curTime.Add(new TimeSpan(0, 10, 0));
                else                        // 15 minutes
                    curTime = curTime.Add(new TimeSpan(0, 15, 0));
            }
            #endregion

        }

        public void SetLookupBinding(ThruLookupBinding lookupBinding)
        {
            lookupBinding.ValueChanged +=
                new ValueChangedHandler(BindingValueChanged);
        }

        // On focus, enable the input panel if configured and default an empty value to the nearest interval.
        void OnGotFocus(object sender, EventArgs e)
        {
            if (MobileApp.UseSIP())
            {
                Microsoft.WindowsCE.Forms.InputPanel panel = new Microsoft.WindowsCE.Forms.InputPanel();
                panel.Enabled = true;
            }

            // See if it has ever been edited.
            if (!string.IsNullOrEmpty(this.Text))
                return;

            // Not set yet; Pick a sane time value.
            int interval = Settings.GetIntegerSetting("TimeCtrlInterval", 2);
            double grain = 5;

            // Determine grain boundaries for rounding.
            if (interval == 0)  // 5 minutes
                grain = 5;
            else if (interval == 1)     // 10 minutes
                grain = 10;
            else                        // 15 minutes
                grain = 15;

            // Get the current local time.
            DateTime dt = DateTime.Now;

            // Compute which interval period we should use.
            double deldt = dt.Minute/ grain;
            deldt = Math.Round(deldt, 0);
            deldt *= grain;

            if (deldt > 59.5)
            {
                // Move to the next top of the hour.
                dt = dt.Add(new TimeSpan(1, 0, 0));
                dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
            }
            else
            {
                // Set the default time to the nearest time interval in the hour.
                dt = new DateTime(dt.Year, dt.Month, dt.Day,
                                    dt.Hour, (int)deldt, dt.Second);
            }

            this.Text = dt.ToString("hh:mm tt");
        }

        private void BindingValueChanged(object newValue)
        {
            if (newValue == null)
                this.Text = "";
            else
                this.Text = newValue.ToString();
        }

        private void MobileTimeCtrl_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                MobileTimeCtrl txt = (MobileTimeCtrl)sender;
                if (txt.Text.Length > 0)
                {
                    SmartDate d = new SmartDate(txt.Text);
                    d.FormatString = "hh:mm tt";
                    txt.Text = d.Text;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                IMessageService messageService = MobileApp.GetServiceMgr().GetService<IMessageService>();
                messageService.DisplayMessage("A time value is expected.\nPlease correct the format and try again.",
                    MessageType.Warning);
            }
        }
    }
}
