using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    public class MainForm : Form
    {
        /// <summary>
        /// The bar is 18 pixels high, or 36 on a high-resolution screen, doubling with the client
        /// size.
        /// </summary>
        private readonly int topBarHeight = MobileApp.IsScreenHiRes() ? 36 : 18;
        private TopBar topBar;
        private TextBox helpPane;

        public MainForm()
        {
            // A scale of 2 makes the client area 480 by 536 instead of 240 by 268.
            int scale = MobileApp.IsScreenHiRes() ? 2 : 1;
            Text = "Quaterio";
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(240 * scale, 268 * scale);

            Menu = new MainMenu(new MenuItem[]
            {
                new MenuItem("Tools", delegate { ShowScreen("Mobile/Tools?"); }),
                new MenuItem("Sync", delegate { ShowScreen("Mobile/Sync?"); }),
                new MenuItem("GPS", delegate { ShowScreen("Mobile/GPS?"); }),
                new MenuItem("Help", delegate { ShowScreen("Mobile/Help?"); }),
                new MenuItem("Exit", delegate { Close(); })
            });

            helpPane = new TextBox();
            helpPane.Multiline = true;
            helpPane.ReadOnly = true;
            helpPane.BackColor = Color.White;
            helpPane.ScrollBars = ScrollBars.Vertical;
            helpPane.Location = new Point(0, topBarHeight);
            // The pane fills the area below the top bar: 268 - 18 = 250 pixels, the height of the
            // views.
            helpPane.Size = new Size(ClientSize.Width, GetVisibleHeight());
            helpPane.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            helpPane.Visible = false;
            Controls.Add(helpPane);
        }

        /// <summary>
        /// The screens see the client area as the device's screen.
        /// </summary>
        public new int Width
        {
            get { return ClientSize.Width; }
        }

        public new int Height
        {
            get { return ClientSize.Height; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sync calls Exit after module updates; the new modules are installed at the next start.
            MobileApp.GetServiceMgr().GetService<IProductsService>().SetExitHandler(delegate { Close(); });
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // topBar is only set here, so the bar must be added before ShowTopBar or SetScreenName
            // is called.
            if (e.Control is TopBar)
            {
                topBar = (TopBar)e.Control;
                topBar.Location = new Point(0, 0);
            }
        }

        private void ShowScreen(string uri)
        {
            MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(uri);
        }

        public void ShowTopBar(bool show)
        {
            topBar.Visible = show;
        }

        public void SetScreenName(string screenName)
        {
            topBar.SetScreenName(screenName);
        }

        public int GetVisibleHeight()
        {
            return ClientSize.Height - topBarHeight;
        }

        /// <summary>
        /// A desktop has a keyboard, so there is no soft input panel to enable or show.
        /// </summary>
        public bool UseSIP()
        {
            return false;
        }

        public void EnableSip(bool enable)
        {
        }

        public void ShowSip()
        {
        }

        /// <summary>
        /// The help pane is shown in place of a screen.
        /// </summary>
        public void SetWebBrowerVisible(bool visible)
        {
            helpPane.Visible = visible;
            if (visible)
            {
                helpPane.BringToFront();
            }
        }

        /// <summary>
        /// Shows the page's text: the head, scripts and tags are dropped, blocks start new lines.
        /// </summary>
        public void SetWebBrowserURL(Uri url)
        {
            string text;
            try
            {
                // A read failure is shown in the pane instead of being thrown.
                text = File.ReadAllText(url.LocalPath);
            }
            catch (Exception e)
            {
                helpPane.Text = "Unable to open " + url.LocalPath + ": " + e.Message;
                return;
            }
            // Whole blocks go first, contents included, so their text never reaches the pane; \1
            // makes the closing tag match the opening one.
            text = Regex.Replace(text, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // The file's own line breaks collapse here, so only the breaks made from tags below
            // remain.
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<(p|h\d)\b[^>]*>", "\r\n\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|div|tr)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li\b[^>]*>", "\r\n- ", RegexOptions.IgnoreCase);
            // Entities are decoded only after the tags are gone, so an encoded < in the text is
            // not taken for a tag.
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            text = Regex.Replace(text, @" *\r\n *", "\r\n");
            // Adjacent blocks give four or more breaks, and these collapse to one blank line.
            helpPane.Text = Regex.Replace(text, @"(\r\n){3,}", "\r\n\r\n").Trim();
            // Caret to the start, so the pane opens at the top of the text.
            helpPane.Select(0, 0);
        }
    }
}
