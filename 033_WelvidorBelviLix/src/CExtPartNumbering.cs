/*
 * Declares an empty-bodied Revit command built on CExtBaseCommand; unlike the diagram commands, it
 * lists no view types and passes false to ARevDatasetDemand.
 */
using Autodesk.Revit.Attributes;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   [Transaction(TransactionMode.Manual)]
   [Journaling(JournalingMode.UsingCommandData)]
   [ARevDatasetDemand(false)]
   [CommandId(CommandId.PartNumbering)]
   public class CExtPartNumbering : CExtBaseCommand
   {
      // don't touch >>
      public CExtPartNumbering()
      {

      } // << don't touch
   }
} // Welvidor.BelviLix
