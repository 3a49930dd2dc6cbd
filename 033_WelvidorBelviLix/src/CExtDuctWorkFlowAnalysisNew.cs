/*
 * Revit command for duct flow analysis with the same shape as the balancing and pressure drop
 * commands, differing only in the CRevDuctWorkFlowAnalysis type argument and the
 * CcHvacCreateFlowMap command id.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Features.Calculation;

namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevVirtualDbContentId(VirtualDataContentId.cdc_Hvac, VirtualDataContentId.cdc_Common)]
  [CommandIdAttribute(CommandId.CcHvacCreateFlowMap)]
  public class CExtDuctWorkFlowAnalysisNew : CExtBaseCommand
  {
    /// <summary>
    /// The result of Do becomes the command's result with no further handling.
    /// </summary>
    private protected override bool performCommandTasks()
    {
      var calculationCommon = new CalculationsCommon<CRevDuctWorkFlowAnalysis>(m_uiApplication);
      return calculationCommon.Do();
    }
  }
}
