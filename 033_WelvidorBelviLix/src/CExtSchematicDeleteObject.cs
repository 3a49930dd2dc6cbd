/*
 * Schematic delete command, allowed in plan, elevation, section, legend, detail, drafting and 3D
 * views, and asking for no dataset.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD })]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(false)]
	[CommandId(CommandId.SchematicDeleteObject)]
	public class CExtSchematicDeleteObject : CExtBaseCommand
	{
	}
}
