/*
 * Duct routing command: the routing base with manual regeneration, a required dataset, and virtual
 * database content for ventilation and modification covering ducts, duct fittings, insulation and
 * accessories.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.DuctRoutingTool)]
	[ARevVirtualDbCategories(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_DuctAccessory)]
	[ARevDatasetDemand(true)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevVirtualDbContentId(VirtualDataContentId.Ventilation, VirtualDataContentId.Modification)]
	public class CExtDuctRoutingTool : CExtRoutingToolBase
	{
	}
}
