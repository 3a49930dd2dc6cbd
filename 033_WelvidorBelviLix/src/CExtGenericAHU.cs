/*
 * Declares a member-less Revit command for the CgGenericAHU id, with manual transactions and a
 * true dataset demand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(true)]
  [CommandIdAttribute(CommandId.CgGenericAHU)]
  public class CExtGenericAHU : CExtBaseCommand
  {
  }
}
