/*
 * Where a route may begin: a connector, a curve point, a blank point, a device connector or the
 * basis origin.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public enum RoutingStartFrom
    {
        ConnectorOfMEPCurve,
        PointOnMEPCurve,
        BlankPoint,
        ConnectorOfDevice,
        BasisOrigin
    }
}
