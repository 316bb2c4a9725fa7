/*
 * Message severities: Warning has value 0 and Error has value 1.
 */
namespace QuateRio.Mobile.Core
{
    public enum MessageType { Warning, Error }
}
