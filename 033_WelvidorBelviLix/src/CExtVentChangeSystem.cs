/*
 * Vent change-system command; like the pipe variant it uses the SetSystemTypeToConnector id,
 * manual regeneration and a required dataset.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[CommandId(CommandId.SetSystemTypeToConnector)]
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	[ARevDatasetDemand(true)]
	[Journaling(JournalingMode.NoCommandData)]
	public class CExtVentChangeSystem : CExtChangeSystem
	{
	}
}
