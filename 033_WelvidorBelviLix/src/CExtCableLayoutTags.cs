using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Show cable layout connections command
    /// </summary>
    [CommandId(CommandId.ShowCableLayoutConnections)]
    [ARevViewWorkPlane(true)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.DraftingView, ViewType.Legend, ViewType.Detail)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetDemand(true)]
    public class CExtShowCableLayoutConnections : CExtBaseCommand
    {
    }

    /// <summary>
    /// Hide cable layout connections command.
    /// </summary>
    [ARevDatasetDemand(true)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.DraftingView, ViewType.Legend, ViewType.Detail)]
    [CommandId(CommandId.HideCableLayoutConnections)]
    [ARevViewWorkPlane(true)]
    [Transaction(TransactionMode.Manual)]
    public class CExtHideCableLayoutConnections : CExtBaseCommand
    {
    }
}
