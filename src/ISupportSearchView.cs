/*
 * Contract for a support search screen: the presenter pushes result lists, reads the selected
 * index and route text, and reacts to button, column and route-text events.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Carries the textbox's current text as a plain string.
    /// </summary>
    public delegate void TextboxChangedEventHandler(string value);

    public interface ISupportSearchView
    {
        event ButtonClickedEventHandler CloseBtnPressed;
        event ColumnClickedEventHandler ColumnClicked;
        event ButtonClickedEventHandler SelectBtnPressed;
        event ButtonClickedEventHandler RouteBtnPressed;
        event TextboxChangedEventHandler RouteTextChanged;

        void SetInitialFocus();
        void UpdateList(IList list);
        int SelectedIndex { get; }
        void SetRouteState(Boolean exact);
        String Route { get; set; }
    }

}
