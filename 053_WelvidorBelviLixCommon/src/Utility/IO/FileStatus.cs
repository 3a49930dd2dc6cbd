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
        Unknown
    }
}
