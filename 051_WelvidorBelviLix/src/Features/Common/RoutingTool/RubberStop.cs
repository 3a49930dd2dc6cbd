/*
 * Delegate type that takes no arguments and returns nothing.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public delegate void RubberStop();
}
