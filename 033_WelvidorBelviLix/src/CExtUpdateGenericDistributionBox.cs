/*
 * Declares an empty Revit command for the CeDistributionBoardEdit id, with manual transactions and
 * a false dataset demand; unlike the create command it sets no view restriction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [CommandIdAttribute(CommandId.CeDistributionBoardEdit)]
  public class CExtUpdateGenericDistributionBox : CExtBaseCommand
  {
  }
}
