using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for linking dialog
    /// </summary>
    [ARevDatasetDemand(true)]
    [ARevIgnoreViewChecking(true)]
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.CircuitLinking)]
    public class CExtManageLinks : CExtManageCircuits
    {
        /// <summary>
        /// Makes links tab active
        /// </summary>
        /// <returns>true</returns>
        protected override bool activeManageLinksTab()
        {
            // Same manage-circuits command, but the dialog opens on the links tab.
            return true;
        }
    }
}
