/*
 * Pipe change-system command with manual regeneration and a required dataset; it shares its
 * command id, SetSystemTypeToConnector, with the vent variant.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.SetSystemTypeToConnector)]
	[Regeneration(RegenerationOption.Manual)]
	[ARevDatasetDemand(true)]
	public class CExtPipeChangeSystem : CExtChangeSystem
	{
	}
}
