using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon command: Exports the model for the eKlimax calculation (the EKlimaxExportHandler feature). The command base runs that feature for the command's id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [CommandId(CommandId.Eklimax)]
    public class CExtEKlimaxExport : CExtBaseCommand
    {
    }
}
