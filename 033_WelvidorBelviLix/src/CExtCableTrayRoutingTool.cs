/*
 * Cable tray routing command: the shared routing base set up with manual regeneration, a required
 * dataset and virtual database content for modifying cable trays and their fittings.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevVirtualDbCategories(BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting)]
	[Regeneration(RegenerationOption.Manual)]
	[ARevVirtualDbContentId(VirtualDataContentId.Modification)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.CableTrayRoutingTool)]
	[ARevDatasetDemand(true)]
	public class CExtCableTrayRoutingTool : CExtRoutingToolBase
	{
	}
}
