/*
 * Schematic hide-link command, valid in plan, elevation, section, 3D, drafting, legend and detail
 * views, asking for no dataset and adding no members.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(false)]
	[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView, ViewType.Legend, ViewType.Detail })]
	[CommandId(CommandId.SchematicHideLink)]
	[Journaling(JournalingMode.NoCommandData)]
	[Transaction(TransactionMode.Manual)]
	public class CExtSchematicHideLink : CExtBaseCommand
	{
	}
}
