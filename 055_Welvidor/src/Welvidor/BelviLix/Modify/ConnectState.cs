namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// The outcome of joining segments with a fitting.
    /// </summary>
    public enum ConnectState
    {
        Successful,
        NoFittinginProject,
        RevitCommitError,
        UnkownError
    }
}
