/*
 * Line kinds along the local X, Y and Z axes, or on a circle.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
	public enum LineType
	{
		LocalAxisXType,
		LocalAxisYType,
		LocalAxisZType,
		LocalAxisCircleType
	}
}
