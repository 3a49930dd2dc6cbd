/*
 * Conduit routing command: the routing base with manual regeneration, a required dataset, and
 * virtual database content for modifying conduits and conduit fittings.
 */
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevVirtualDbCategories(BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting)]
	[Regeneration(RegenerationOption.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevVirtualDbContentId(VirtualDataContentId.Modification)]
	[ARevDatasetDemand(true)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.ConduitRoutingTool)]
	public class CExtConduitRoutingTool : CExtRoutingToolBase
	{
	}
}
