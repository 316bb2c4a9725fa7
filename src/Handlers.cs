/*
 * Declares a callback that hands a new action text to its subscribers.
 */
namespace QuateRio.Mobile.Core
{
    public delegate void UpdateActionHandler(string newAction);
}
