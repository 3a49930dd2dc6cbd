using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for updating electrical schematic
    /// </summary>
    [CommandId(CommandId.UpdateSchematic)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtUpdateSchematic : CExtBaseCommand
    {
    }
}
