namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// The line patterns of the routing tool's axis and circle line styles.
    /// </summary>
    public enum BuiltInLinePattern
    {
        Solid = 1,
        Dash = 2
    }
}
