/*
 * Generic selection filter command with no members. It declares ten valid view types, covering
 * plan, elevation, section, legend, detail, 3D and drafting views, and leaves its behaviour to
 * CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix;

[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[CommandId(CommandId.GENERICSELECTIONFILTER)]
[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.ThreeD, ViewType.DraftingView })]
public class CExtGenericSelectionFilter : CExtBaseCommand
{
}
