/*
 * Revit command that runs a duct balancing calculation by handing the UI application to the shared
 * CalculationsCommon driver typed on CRevDuctWorkBalancing, asking for HVAC and common virtual
 * data content.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Features.Calculation;

namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Regeneration(RegenerationOption.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevVirtualDbContentId(VirtualDataContentId.cdc_Hvac, VirtualDataContentId.cdc_Common)]
  [CommandIdAttribute(CommandId.CcHvacBalance)]
  public class CExtDuctWorkBalancingNew : CExtBaseCommand
  {
    /// <summary>
    /// Returns whatever Do reports, so the command's success is that calculation's success.
    /// </summary>
    private protected override bool performCommandTasks()
    {
      var calculationCommon = new CalculationsCommon<CRevDuctWorkBalancing>(m_uiApplication);
      return calculationCommon.Do();
    }
  }
}
