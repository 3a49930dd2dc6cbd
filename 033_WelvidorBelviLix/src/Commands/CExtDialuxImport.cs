using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon command that imports a light calculation. No part holds its task, so the command base reports it as not available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.DialuxImport)]
    public class CExtDialuxImport : CExtBaseCommand
    {
    }
}
