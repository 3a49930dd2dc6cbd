/*
 * States of a linked cell, with empty as 0, which is also the default.
 */
namespace Welvidor.BelviLix.ViewModels
{
	public enum LinkedCellStatus
	{
		empty = 0,
		elementData,
		selectionOngoing,
		linkElement,
		notAccessible,
		repairLink,
		selectSystem,
		editLink,
		noLinks
	}
}
