/*
 * Bend angle filter, with AllBend as 0 and the 90, 45 and 30 bends as 1 to 3.
 */
namespace Welvidor.BelviLix.Utils
{
	public enum BendSelectionAngle
	{
		AllBend = 0,
		Bend90 = 1,
		Bend45 = 2,
		Bend30 = 3
	}
}
