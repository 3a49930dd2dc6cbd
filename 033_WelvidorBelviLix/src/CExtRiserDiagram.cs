/*
 * Declares an empty-bodied Revit command built on CExtBaseCommand, whose attributes name drafting
 * views as its only view type.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// Its save value, 21626, differs from the 21627 passed by the system diagram and schematic
   /// update commands.
   /// </summary>
   [Transaction(TransactionMode.Manual)]
   [Journaling(JournalingMode.UsingCommandData)]
   [ARevValidViewType(ViewType.DraftingView)]
   [ARevPropertyArray(PropertyArrayId.Plant)]
   [ARevDatasetDemand( true )]
   [ARevDatasetSaveDemand( true, 21626 )]
   [CommandId(CommandId.RiserDiagram)]
   public class CExtRiserDiagram : CExtBaseCommand {
      // don't touch >>
      public CExtRiserDiagram() {

      } // << don't touch
    } // CExtRiserDiagram
} // Welvidor.BelviLix
