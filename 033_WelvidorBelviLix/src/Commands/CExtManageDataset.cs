using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon command: Manages the project's dataset (the ManageDataset feature). The command base runs that feature for the command's id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [CommandId(CommandId.ManageDataset)]
    public class CExtManageDataset : CExtBaseCommand
    {
    }
}
