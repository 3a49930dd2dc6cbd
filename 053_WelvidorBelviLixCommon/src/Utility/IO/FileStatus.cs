namespace Welvidor.BelviLix.Common.Utility.IO
{
    /// <summary>
    /// Result of a file check or save.
    /// </summary>
    public enum FileStatus
    {
        Success,
        ReadOnly,
        Locked,
        AccesNotAuthorized,
        LocationInaccessible,
        Unknown,
        // The names the add-in's callers read.
        OK = Success,
        Ok = Success,
        FILE_STATUS_OK = Success,
        FILE_STATUS_READ_ONLY = ReadOnly,
        FILE_STATUS_LOCKED = Locked,
        FILE_STATUS_ACCESS_DENIED = AccesNotAuthorized,
        FILE_STATUS_BAD_LOCATION = LocationInaccessible
    }
}
