using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A ribbon command: Adds bend symbols to pipes (the AddBendSymbols feature). The command base runs that feature for the command's id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.AddBendSymbols)]
    public class CExtAddBendSymbols : CExtBaseCommand
    {
    }
}
