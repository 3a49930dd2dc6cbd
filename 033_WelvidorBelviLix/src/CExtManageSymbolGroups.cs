/*
 * Symbol group management command with no members. It declares ten valid view types, from floor
 * plans to 3D and drafting views, and leaves execution to CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.MANAGESYMBOLGROUPS)]
[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD })]
[Journaling(JournalingMode.NoCommandData)]
[ARevDatasetDemand(false)]
[Transaction(TransactionMode.Manual)]
public class CExtManageSymbolGroups : CExtBaseCommand
{
}
