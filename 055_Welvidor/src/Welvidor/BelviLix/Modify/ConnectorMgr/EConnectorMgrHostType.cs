namespace Welvidor.BelviLix.Modify.ConnectorMgr
{
    /// <summary>
    /// The kind of element a connector walk stands on.
    /// </summary>
    public enum EConnectorMgrHostType
    {
        Pipe,
        Fitting
    }
}
