using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon command that sets circuit properties. No part holds its task, so the command base reports it as not available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.SetCircuitProperties)]
    public class CExtSetCircuitProperties : CExtBaseCommand
    {
    }
}
