namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// The outcome of moving a segment group up or down round an obstacle.
    /// </summary>
    public enum EVerticalCrossingResult
    {
        eOK,
        eUnknown,
        eFailedWithOtherException
    }
}
