/*
 * Batch manager command with no members, so all its behaviour comes from CExtBaseCommand. It
 * declares manual transactions, ARevDatasetDemand(false) and ten valid view types, ranging from
 * plans and sections to 3D, drafting, legend and detail views.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix;

[CommandId(CommandId.BATCHMANAGER)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView, ViewType.Legend, ViewType.Detail })]
public class CExtBatchManager : CExtBaseCommand
{
}
