using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon command that edits the dataset's design data. No part holds its task, so the command base reports it as not available.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevIgnoreViewChecking(true)]
    [CommandId(CommandId.DesignData)]
    public class CExtDesignData : CExtBaseCommand
    {
    }
}
