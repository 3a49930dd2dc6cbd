/*
 * Command with the SwapConnectors id and no members, using manual transactions and setting no view
 * type attributes.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB.Mechanical;
    using Welvidor.BelviLix.Command;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), CommandId(CommandId.SwapConnectors), Journaling(JournalingMode.NoCommandData)]
    public class CExtSwapConnectors : CExtBaseCommand
    {
    }
}
