/*
 * A shared event hub: screens raise a selection, a filter choice or cancel, a GPS fix, or the end
 * of an automatic screen through the Raise methods, and any subscribed presenter gets the values
 * unchanged. Each Raise copies its event into a local before testing it, so the call always uses
 * the handler list as it stood at that moment.
 */
namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Each Raise method fires its event; a handler may remove itself while it runs.
    /// </summary>
    public class SubscriberService : ISubscriberService
    {
        public event SupportSelected SupportSelected;
        public event FilterSelected FilterSelected;
        public event FilterCancelled FilterCancelled;
        public event XYSelected XYSelected;
        public event AutoScreenCompleted AutoScreenCompleted;

        public void RaiseSupportSelected(string supportID)
        {
            // If the last handler unsubscribes between the null test and the call, the local copy
            // still holds the delegate.
            SupportSelected handler = SupportSelected;
            // With no subscribers the event is null and the raise does nothing.
            if (handler != null)
                handler(supportID);
        }

        public void RaiseFilterSelected(string filter)
        {
            FilterSelected handler = FilterSelected;
            if (handler != null)
                handler(filter);
        }

        public void RaiseFilterCancelled()
        {
            FilterCancelled handler = FilterCancelled;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// Only x and y are numbers; the other fix details are passed on as the strings given.
        /// </summary>
        public void RaiseXYSelected(double x, double y, string accuracy, string gpsDate, string correctionType, string receiverType, string hDOP, string pDOP)
        {
            XYSelected handler = XYSelected;
            if (handler != null)
                handler(x, y, accuracy, gpsDate, correctionType, receiverType, hDOP, pDOP);
        }

        public void RaiseAutoScreenCompleted()
        {
            AutoScreenCompleted handler = AutoScreenCompleted;
            if (handler != null)
                handler();
        }
    }
}
