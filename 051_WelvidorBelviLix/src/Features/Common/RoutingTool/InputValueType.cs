/*
 * Says whether a routing input value is a length or an angle.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
	public enum InputValueType
	{
		IVT_Length,
		IVT_Angle
	}
}
