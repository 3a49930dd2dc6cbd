namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// The outcome of moving a segment group up or down round an obstacle: flags, combined with |, eUnknown the empty set.
    /// </summary>
    [System.Flags]
    public enum EVerticalCrossingResult
    {
        eUnknown = 0,
        eOK = 1,
        eFailedWithOtherException = 2
    }
}
