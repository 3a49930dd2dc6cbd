using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Linq;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Update power data from spaces command.
    /// </summary>
    [CommandId(CommandId.UpdatePowerDataFromSpaces)]
    [ARevDatasetDemand(false)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView, ViewType.Detail, ViewType.Legend)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtUpdatePowerDataFromSpaces : CExtBaseCommand
    {
    }
}
