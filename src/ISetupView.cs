/*
 * Contract for a settings screen: the presenter gets and sets server, path, sync-forms and timing
 * values, and listens to four button events.
 */
namespace QuateRio.Mobile.Core
{
    public interface ISetupView
    {
        event ButtonClickedEventHandler CloseBtnPressed;
        event ButtonClickedEventHandler CancelBtnPressed;
        event ButtonClickedEventHandler CleanBtnPressed;
        event ButtonClickedEventHandler ClearBtnPressed;

        string MobileServer { get; set; }

        string AttachmentSavePath { get; set; }

        string BaseMapDirPath { get; set; }

        bool SyncFormsOnly { get; set; }

        /// <summary>
        /// The interface fixes no unit or range for these integers.
        /// </summary>
        int TimeCtrlInterval { get; set; }

        int TimeCtrlStart { get; set; }
        int TimeCtrlEnd { get; set; }
    }
}
