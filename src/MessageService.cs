using System;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Shows messages, yes/no questions and errors to the user in message boxes.
    /// </summary>
    public class MessageService : IMessageService
    {
        private const string Caption = "Quaterio";

        public void DisplayMessage(string message, MessageType type)
        {
            // Every type other than Error gets the warning icon.
            MessageBoxIcon icon = (type == MessageType.Error) ? MessageBoxIcon.Error : MessageBoxIcon.Warning;
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, icon);
        }

        public bool DisplayYesNoQuestion(string message)
        {
            // Yes is the default button, so Enter answers yes; any other result returns false.
            return MessageBox.Show(message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        public void DisplayException(Exception error)
        {
            MessageBox.Show(error.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
