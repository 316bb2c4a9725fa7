/*
 * Contract for checking changes, listing business file names in bin, and cleaning pending.
 */
namespace QuateRio.Mobile.Core
{
    public interface IUpdateService
    {
        bool AreThereChanges();
        string[] GetAllBusinessFileNamesFromBinDir();
        void CleanPendingDir();
    }
}
