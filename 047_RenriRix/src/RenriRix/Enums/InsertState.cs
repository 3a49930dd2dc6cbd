/*
 * Tracks an insert from NotStarted through downloading to inserting. The trailing members are
 * aliases: for example, Success equals Inserted, and both Fail and Failed equal InsertFailed.
 */
namespace RenriRix.Enums
{
    public enum InsertState
    {
        Unknown = 0,
        NotStarted = 1,
        Downloading = 2,
        DownloadFailed = 3,
        Downloaded = 4,
        Finalized = 5,
        Inserting = 6,
        InsertFailed = 7,
        Inserted = 8,
        InProgress = Inserting,
        InProcess = Inserting,
        Success = Inserted,
        Fail = InsertFailed,
        Failed = InsertFailed
    }
}
