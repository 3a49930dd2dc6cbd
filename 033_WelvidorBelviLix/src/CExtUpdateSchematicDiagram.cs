/*
 * Declares an empty-bodied Revit command built on CExtBaseCommand; its attributes match the ELV
 * system diagram command in every argument, so only the command id tells them apart.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// Manual mode leaves opening transactions to the code that runs the command.
   /// </summary>
   [Transaction(TransactionMode.Manual)]
   [Journaling(JournalingMode.UsingCommandData)]
   [ARevValidViewType(ViewType.DraftingView)]
   [ARevPropertyArray(PropertyArrayId.Plant)]
   [ARevDatasetDemand(true)]
   [ARevDatasetSaveDemand(true, 21627)]
   [CommandId(CommandId.UpdateSchematicDiagram)]
   public class CExtUpdateSchematicDiagram: CExtBaseCommand {
      // don't touch >>
      public CExtUpdateSchematicDiagram()
      {

      } // << don't touch
   } // CExtUpdateSchematicDiagram
} // Welvidor.BelviLix
