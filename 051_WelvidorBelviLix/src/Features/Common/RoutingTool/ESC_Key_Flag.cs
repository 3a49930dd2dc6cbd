/*
 * Four Escape key states for the routing tool: Manual, Stop, Continue and System.
 */
namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
	public enum ESC_Key_Flag
	{
		Manual,
		Stop,
		Continue,
		System
	}
}
