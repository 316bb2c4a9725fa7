

/*
 * Stages a sync can report, such as uploading, downloading and complete.
 */
namespace QuateRio.Mobile.Core
{
    public enum SyncProgress
    {
        Waiting,
        GettingFieldSettings,
        Uploading,
        /// <summary>
        /// Skipping 3 makes DownloadingMainData 5 and RestartRequired 8.
        /// </summary>
        DownloadingReferenceData = 4,
        DownloadingMainData,
        Complete,
        DownloadingForms,
		RestartRequired
    }
}
