/*
 * Pairs five events with Raise methods of matching signatures, so code can announce a support,
 * filter, cancel, XY point or finished auto screen.
 */
namespace QuateRio.Mobile.Core
{
    public delegate void SupportSelected(string supportID); 

    /// <summary>
    /// Only x and y are numeric; accuracy, date, correction, receiver and DOP values travel as
    /// strings.
    /// </summary>
    public delegate void XYSelected(double x, double y, string accuracy, string gpsDate, string correctionType, string receiverType, string hDOP, string pDOP);

    public interface ISubscriberService
    {
        event SupportSelected SupportSelected;
        event FilterSelected FilterSelected;
        event FilterCancelled FilterCancelled;
        event XYSelected XYSelected;
        event AutoScreenCompleted AutoScreenCompleted;
        void RaiseSupportSelected(string supportID);
        void RaiseFilterSelected(string filter);
        void RaiseFilterCancelled();
        void RaiseXYSelected(double x, double y, string accuracy, string gpsDate, string correctionType, string receiverType, string hDOP, string pDOP);
        void RaiseAutoScreenCompleted();
    }
}
