/*
 * EKlimax operations starting at 1: export first, then clearing exported marks.
 */
namespace Welvidor.BelviLix.ViewModels
{
	public enum EKlimaxOperation
	{
		ExportEklimax = 1,
		ClearExportedMarks
	}
}
