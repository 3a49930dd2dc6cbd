/*
 * Trigger events start at 1, with MC_Command set apart at 1000; TriggerMode values are flags, so
 * Pre | Post = 3 means both.
 */
using System;

namespace Welvidor.BelviLix.Command.Batch
{
	public enum TriggerEvent
	{
		Unknown = 0,
		Rvt_Save = 1,
		Rvt_SaveAs,
		Rvt_Print,
		Rvt_Synch,
		Rvt_Pdf,
		Rvt_Dwg,
		MC_Command = 1000
	}

	[Flags]
	public enum TriggerMode
	{
		None = 0,
		Pre = 1,
		Post = 2,
	}
}
