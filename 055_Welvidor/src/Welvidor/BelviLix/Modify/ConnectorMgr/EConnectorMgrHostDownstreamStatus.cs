namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    /// <summary>
    /// Status bits of a fitting's neighbour, OR-ed into the fitting's status. A neighbour pipe that
    /// is not horizontal sets bit 2, which makes the fitting invalid.
    /// </summary>
    public enum EConnectorMgrHostDownstreamStatus : short
    {
        AdjHostIsFitting = 1,
        AdjHostIsPipe_Horizontal = 2,
        AdjHostIsPipe_NotHorizontal = 4
    }
}
