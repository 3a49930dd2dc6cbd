/*
 * Declares a Revit external command with no members of its own, tagged for manual transactions, a
 * true dataset demand, four plan view types and the CeDistributionBoardCreate id.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevValidViewType( ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan)]
  [ARevDatasetDemand(true)]
  [CommandIdAttribute(CommandId.CeDistributionBoardCreate)]
  public class CExtCreateGenericDistributionBox : CExtBaseCommand
  {
  }
}
