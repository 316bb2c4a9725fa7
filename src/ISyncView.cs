/*
 * Contract for a sync progress screen with status, action and time text, a timer event for the
 * presenter, and a KillTimer call.
 */
using System;

namespace QuateRio.Mobile.Core
{
    public delegate void UpdateScreenHandler();

    public delegate void TimerUpdateHandler();

    public interface ISyncView
    {
        event ButtonClickedEventHandler CancelBtnPressed;
        event UpdateScreenHandler UpdateScreenRequested;
        event TimerUpdateHandler TimerUpdate;
        void UpdateView();
        String Status { get; set; }
        String Action { get; set; }
        void AddAction(String newAction);
        String SyncTime { get; set; }
        void KillTimer();
    }
}
