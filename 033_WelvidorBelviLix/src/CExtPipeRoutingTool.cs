/*
 * Pipe routing command: the routing base with manual regeneration, a required dataset, and virtual
 * database content for plumbing and modification over pipes, pipe fittings, pipe insulation and
 * accessories.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(true)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_PipeInsulations, BuiltInCategory.OST_PipeAccessory)]
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	[ARevVirtualDbContentId(VirtualDataContentId.Plumbing, VirtualDataContentId.Modification)]
	[CommandId(CommandId.PipeRoutingTool)]
	public class CExtPipeRoutingTool : CExtRoutingToolBase
	{
	}
}
