/*
 * Pipe-line variant of the schematic installation command, with its own command id and no dataset
 * demand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevIgnoreViewChecking(true)]
	[CommandId(CommandId.SchematicPipeDrawing)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(false)]
	public class CExtSchematicPipeDrawing : CExtSchematicInstallation
	{
	}
}
