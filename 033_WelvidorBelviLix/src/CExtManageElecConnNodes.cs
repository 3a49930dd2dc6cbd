using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for managing electrical connection nodes
    /// </summary>
    [CommandId(CommandId.ManageElecConnNodes)]
    [ARevDatasetDemand(true)]
    [ARevDatasetSaveDemand(true, 69628)]
    [ARevIgnoreViewChecking(true)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtManageElecConnNodes : CExtBaseCommand
    {
    }
}
