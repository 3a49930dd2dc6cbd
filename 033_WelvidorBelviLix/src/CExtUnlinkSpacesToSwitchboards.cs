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
    /// Commands for unlinking links from BelviLix Space Pro spaces to SWBs.
    /// </summary>
    [CommandId(CommandId.UnlinkSpacesToSwbs)]
    [ARevDatasetDemand(false)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtUnlinkSpacesToSwitchboards : CExtBaseCommand
    {
    }
}
