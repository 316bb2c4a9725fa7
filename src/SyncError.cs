/*
 * Holds one sync error and rewrites its message for display when constructed. A set phrase is
 * swapped for guidance text, a SOAP fault wrapper is reduced to its inner message, product names
 * are normalized, and three known server failures are replaced outright by fixed advice. Only the
 * OID, message and summary can change afterwards.
 */
using System;

using Csla;

namespace QuateRio.Mobile.Core
{	
	public class SyncError
	{
        private string rsetName;
		private string className;
        private string conceptualName;
        private int oid;
		private string message;
		private string summary;
        private int level;
        private int type;
        private int errorId;

		public SyncError( string rsetName, string className, string conceptualName, int oid, string message, string summary, int level, int type, int errorId ) 
		{
            this.rsetName = rsetName;			
			this.className = className;
			this.conceptualName = conceptualName;
			this.oid = oid;
            // This swap runs before ImproveErrorMessage, so the added text also goes through the
            // later steps; a null message throws NullReferenceException.
            this.message = message.Replace("Please review the available choices and try again.", "This entry may have been deleted or renamed in Navigator. Choose a different entry on the device, or add this entry to Navigator.");
            this.message = ImproveErrorMessage(this.message);
            
            this.summary = summary;
            this.level = level;
			this.type = type;
            this.errorId = errorId;
        }

        /// <summary>
        /// Keeps any text before the SOAP prefix, drops the prefix and everything up to the first
        /// space after it, and cuts at the first newline. For example, text "A" followed by the
        /// prefix, then "Foo.BarException: bad id" and a stack trace on later lines, becomes "A"
        /// followed by " bad id". Carriage returns are removed even when there is no prefix.
        /// </summary>
        private static string FixSoapMessage(string errorMessage)
        {
            string soapErrorFormat = "System.Web.Services.Protocols.SoapException: Server was unable to process request. ---> ";
            int pos = errorMessage.IndexOf(soapErrorFormat);

            if (pos > -1)
            {
                string extraMessage = "";

                if (pos > 0)
                {
                    extraMessage = errorMessage.Substring(0, pos);
                    errorMessage = errorMessage.Substring(pos);
                }

                errorMessage = errorMessage.Substring(soapErrorFormat.Length);

                int spacePos = errorMessage.IndexOf(" ");

                if (spacePos > -1)
                    errorMessage = errorMessage.Substring(spacePos);

                int newlinePos = errorMessage.IndexOf("\n");
                if (newlinePos > -1)
                    errorMessage = errorMessage.Substring(0, newlinePos);

                errorMessage = extraMessage + errorMessage;
            }

            errorMessage = errorMessage.Replace("\r", "");

            return errorMessage;
        }

        private string ImproveErrorMessage( string errorMsg )
        {
            errorMsg = FixSoapMessage(errorMsg);

            errorMsg = errorMsg.Replace("Cart?Graph", "Quaterio");
            errorMsg = errorMsg.Replace("QuateRio", "Quaterio");

            // These checks run after the rewrites above and are tried in order; the first phrase
            // found replaces the whole message.
            if (errorMsg.IndexOf("Mobile record not found on server.") > -1)
                return "Unable to find record on server.  Please use the 'Remove From Device' option.";

            if (errorMsg.IndexOf("Mobile parent record not found on server.") > -1)
                return "Unable to find parent record on server.  Please use the 'Remove From Device' option.";

            if (errorMsg.IndexOf("would create duplicate values in the index, primary key") > -1)
                return "New mobile record already exists on the server.  Please use the 'Remove From Device' option.";

            return errorMsg;
        }

        // Properties
        public string RsetName
        {
            get { return this.rsetName; }
        }

		public string ClassName
		{
			get { return this.className; }
		}

        public string ConceptualName
        {
            get { return this.conceptualName; }
        }		

        /// <summary>
        /// Oid, Message and Summary are the only settable members; the presenter uses Message to
        /// prepend a deletion note.
        /// </summary>
        public int Oid
        {
            get { return this.oid; }
            set { this.oid = value; }
        }

        public string Message
        {
            get { return this.message; }
            set { this.message = value; }
        }

        public string Summary
        {
            get { return this.summary; }
            set { this.summary = value; }
        }

        public int Level
        {
            get { return this.level; }
        }

        public int Type
        {
            get { return this.type; }
        }	

        public int ErrorId
        {
            get { return this.errorId; }
        }
	}
}
