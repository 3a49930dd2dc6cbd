/*
 * Schematic align command, valid in drafting, plan, area, elevation, legend and detail views but
 * not section or 3D, and asking for no dataset.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(false)]
	[ARevValidViewType(new ViewType[] { ViewType.DraftingView, ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Legend, ViewType.Detail })]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.SchematicAlign)]
	public class CExtSchematicAlign : CExtBaseCommand
	{
	}
}
