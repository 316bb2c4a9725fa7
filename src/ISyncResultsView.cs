/*
 * Contract for a sync results screen: a SyncResults model is attached, the selected row is read,
 * and details text and goto and delete button states are set.
 */
using System;

namespace QuateRio.Mobile.Core
{
    public interface ISyncResultsView
    {
        event ButtonClickedEventHandler GotoBtnPressed;
        event ButtonClickedEventHandler CloseBtnPressed;
        event ComboSelectedIndexChangedEventHandler RowChanged;
		event ButtonClickedEventHandler DeleteBtnPressed;

        void SetInitialFocus();
        void AttachModel(SyncResults results);

        String Details { get; set; }
        Boolean GoToBtnState { get; set; }
        Boolean DeleteBtnState { get; set; }
        Int32 SelectedRow { get; }
    }
}
