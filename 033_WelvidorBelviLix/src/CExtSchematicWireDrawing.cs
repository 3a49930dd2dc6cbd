/*
 * Wire-line variant of the schematic installation command, with its own command id and no dataset
 * demand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Journaling(JournalingMode.NoCommandData)]
	[ARevIgnoreViewChecking(true)]
	[ARevDatasetDemand(false)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.SchematicWireDrawing)]
	public class CExtSchematicWireDrawing : CExtSchematicInstallation
	{
	}
}
