using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Move circuit command.
    /// </summary>
    [CommandId(CommandId.MoveSingleCircuit)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [ARevValidViewType(ViewType.DrawingSheet)]
    [ARevDatasetDemand(false)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtMoveSingleCircuit : CExtBaseCommand
    {
    }
}
