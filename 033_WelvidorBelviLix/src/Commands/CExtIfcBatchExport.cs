using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon command that exports all ifc configurations. No part holds its task, so the command base reports it as not available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [CommandId(CommandId.IfcBatchExport)]
    public class CExtIfcBatchExport : CExtBaseCommand
    {
    }
}
