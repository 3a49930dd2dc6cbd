/*
 * Declares an empty-bodied Revit command whose run-time work comes from CExtBaseCommand and the
 * attributes placed on it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// The save value 21627 is the same one the schematic update command passes.
   /// </summary>
   [Transaction(TransactionMode.Manual)]
   [Journaling(JournalingMode.UsingCommandData)]
   [ARevValidViewType(ViewType.DraftingView)]
   [ARevPropertyArray(PropertyArrayId.Plant)]
   [ARevDatasetDemand(true)]
   [ARevDatasetSaveDemand(true, 21627)]
   [CommandId(CommandId.RiserDiagramSystem)]
   public class CExtELVSystemDiagram : CExtBaseCommand {
      // don't touch >>
      public CExtELVSystemDiagram() {

      } // << don't touch
   } // CExtELVSystemDiagram
} // Welvidor.BelviLix
