/*
 * Declares an empty-bodied Revit command built on CExtBaseCommand, set up like the part numbering
 * command except for its command id.
 */
using Autodesk.Revit.Attributes;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// Attribute order has no meaning in C#.
   /// </summary>
   [Journaling(JournalingMode.UsingCommandData)]
   [Transaction(TransactionMode.Manual)]
   [ARevDatasetDemand(false)]
   [CommandId(CommandId.PipePartNumbering)]
   public class CExtPipePartNumbering: CExtBaseCommand
   {
      // don't touch >>
      public CExtPipePartNumbering()
      {

      } // << don't touch
   }
} // Welvidor.BelviLix
