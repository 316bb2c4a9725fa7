using System;
using System.Collections.Generic;


namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Display modes offered to the user.
    /// </summary>
    public enum ViewMode { Events, Inspections, WorkOrderList, List, InspectionsAll };


    /// <summary>
    /// Move the selection up or down one step.
    /// </summary>
    public delegate void MoveUpEventHandler();
    public delegate void MoveDownEventHandler();

    // Allow user to choose from a list of Filters.
    public delegate void SelectedIndexChangedHandler(int Index);
}
