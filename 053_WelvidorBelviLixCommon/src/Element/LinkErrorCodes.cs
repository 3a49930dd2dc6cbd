namespace Welvidor.BelviLix.Common.Element
{
    /// <summary>
    /// Why a link between elements of two projects was refused or needs the user's attention: the
    /// other project carries the same project id (a copy of it), or it was saved under another
    /// path since it was linked.
    /// </summary>
    public enum LinkErrorCodes
    {
        kNoError,
        kProjectAlreadyExistsError,
        kProjectRenamed
    }
}
