using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Move multiple circuits command.
    /// </summary>
    [CommandId(CommandId.MoveMultipleCircuits)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [ARevValidViewType(ViewType.DrawingSheet)]
    [ARevDatasetDemand(false)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtMoveMultipleCircuits : CExtBaseCommand
    {
    }
}
