/*
 * Ventilation errors-and-warnings command. Its constructor sets isPiping to false before
 * performCommandTasks passes the flag to ErrorsAndWarningsMngr.
 */
using Welvidor.BelviLix;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[ARevDatasetDemand(false)]
[CommandId(CommandId.ERRORS_VEN)]
[Regeneration(RegenerationOption.Manual)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
public class CExtErrorsAndWarningsVentilation : CExtErrorsAndWarnings
{
	public CExtErrorsAndWarningsVentilation()
	{
		isPiping = false;
	}
}
