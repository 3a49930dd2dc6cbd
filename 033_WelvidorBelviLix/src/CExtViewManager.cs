/*
 * Declares the view manager command with manual transactions, no dataset demand and view type
 * checks skipped; the class adds no members.
 */
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
  [CommandIdAttribute(CommandId.CMD_START_VIEW_MANAGER)]
  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [ARevDatasetDemand(false)]
  [ARevIgnoreViewChecking(true)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  public class CExtViewManager : CExtBaseCommand
  {
  }
}
