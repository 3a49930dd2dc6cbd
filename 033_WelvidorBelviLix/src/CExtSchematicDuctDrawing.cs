/*
 * Duct-line variant of the schematic installation command, with its own command id and, unlike its
 * base, no dataset demand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.SchematicDuctDrawing)]
	[ARevIgnoreViewChecking(true)]
	[ARevDatasetDemand(false)]
	[Journaling(JournalingMode.NoCommandData)]
	public class CExtSchematicDuctDrawing : CExtSchematicInstallation
	{
	}
}
