using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// This class inherits from the ImageButton class and represents the button
    /// for navigating to the appropriate record
    /// </summary>
    public class GotoButton : ImageButton
    {
        /// <summary>
        /// the model name
        /// </summary>
        private string rsetUID;

        /// <summary>
        /// the control that has what we are looking for
        /// </summary>
        private System.Windows.Forms.Control buddy;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rsetUID"></param>
        /// <param name="buddy"></param>
        public GotoButton(string rsetUID,System.Windows.Forms.Control buddy)
        {
            // rsetUID names both the business assembly and the class inside it. For example,
            // "Valve" loads "QuateRio.Mobile.Valve.Business" and the type
            // "QuateRio.Mobile.Valve.Business.Valve".
            this.rsetUID = rsetUID;
            this.buddy = buddy;
            this.Image = MobileApp.GetServiceMgr().GetService<IImageService>().Go;
            this.Click += new EventHandler(OnGotoButtonClicked);
        }

        /// <summary>
        /// the button has been clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGotoButtonClicked(object sender, EventArgs e)
        {
            try
            {
                //change cursor to hourglass
                Cursor.Current = Cursors.WaitCursor;

                //get id param
                string id = buddy.Text;

                // An empty buddy control gets a warning and no lookup. The cursor is reset first,
                // because the return skips every later reset.
                if (string.IsNullOrEmpty(id)) //if the control is empty, return
                {
                    Cursor.Current = Cursors.Default;
                    MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Go To Record requires a value",
                                             MessageType.Warning);
                    return;
                }

                // load the reflection type
                string bizAssemblyName = "QuateRio.Mobile." + rsetUID + ".Business";
                // Assembly.Load throws if no assembly has this name; the catch below turns that
                // into the "Unable to locate" message.
                Assembly bizAssembly = Assembly.Load(bizAssemblyName);
                Type classType = bizAssembly.GetType(bizAssemblyName + "." + rsetUID);

                // find the id check method
                MethodInfo idExistsMethod = classType.GetMethod("IDExists");

                if (idExistsMethod == null)
                {
                    // Classes without IDExists are tried for a static WorksheetIDExists; both are
                    // called with a null target, so they must be static.
                    idExistsMethod = classType.GetMethod("WorksheetIDExists");
                }

                object[] invokeParams = new object[1];
                invokeParams[0] = id;

                // invoke
                bool idExists = (bool)idExistsMethod.Invoke(null, invokeParams);

                // if it might exist, go load it
                if (idExists == true)
                {
                    // need to get OID
                    Recordset recordset = (Recordset)bizAssembly.CreateInstance(bizAssemblyName + "." + rsetUID + "Recordset");

                    // The fields are used by position: field 1 holds the user-facing ID and field
                    // 0 the OID. At least two fields are required.
                    List<FieldDefinition> fields = recordset.GetFields();
                    int oid = 0;
                    DatabaseUtilities.GetOidFromID(recordset.GetRsetName(),
                                                    fields[1].CGFieldUID,
                                                    id,
                                                    fields[0].CGFieldUID,
                                                    ref oid);

                    // load
                    MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen("Mobile/Child/Edit?childname="+rsetUID+"&classname="+rsetUID+"&oid="+
                                                     oid.ToString());

                    Cursor.Current = Cursors.Default;
                }
                else //couldnt find the record
                {
                    Cursor.Current = Cursors.Default;
                    MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Unable to locate the record",
                                             MessageType.Warning);
                }

            }
            catch (Exception) //just alert the user and return anytime an unexpected error occurs
            {
                //probably not an id because of reflection invoke failure
                Cursor.Current = Cursors.Default;
                MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Unable to locate the record",
                                             MessageType.Warning);
            }
        }
    }
}
