/*
 * Routing progress, in order: not started, first step, then second step.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public enum RoutingProcessStep
    {
        RPS_NotStart,
        RPS_FirstStep,
        RPS_SecondStep
    }
}
