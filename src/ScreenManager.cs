using System;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Identifies the screen to show by a URI string.
    /// </summary>
    public delegate void ScreenHandler(String uri);

    /// <summary>
    /// This event is raised when a user is selecting a value to update a record.
    /// </summary>
    public delegate void SelectedEntryChangedEventHandler(string value);
    /// <summary>
    /// This delegate will cause an element of the smart client UI to be added.
    /// </summary>
    public delegate void MagnifyAdd();
    /// <summary>
    /// This delegate will cause an element of the smart client UI to be removed.
    /// </summary>
    public delegate void MagnifyRemove(int index);

    /// <summary>
    /// This delegate hooks up the smart client UI to the recordset so when the value changes it will show and hide the right fields.
    /// </summary>
    public delegate void ValueChangedHandler(object newValue);

    // For determining the selecting a value for a magnification screen
    public delegate void SelectedAttachmentChangedHandler(string table, int oid);

    /// <summary>
    /// Supplies the size of a list item before it is drawn.
    /// </summary>
    public delegate void MeasureItemEventHandler(object sender, MeasureItemEventArgs e);

}
