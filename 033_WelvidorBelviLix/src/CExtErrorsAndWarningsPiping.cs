/*
 * Piping errors-and-warnings command. Its constructor sets isPiping to true before
 * performCommandTasks passes the flag to ErrorsAndWarningsMngr.
 */
using Welvidor.BelviLix;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.ERRORS_PIP)]
[ARevDatasetDemand(false)]
[Regeneration(RegenerationOption.Manual)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
public class CExtErrorsAndWarningsPiping : CExtErrorsAndWarnings
{
	public CExtErrorsAndWarningsPiping()
	{
		isPiping = true;
	}
}
