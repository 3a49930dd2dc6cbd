/*
 * Revit command for duct pressure drop that runs CalculationsCommon over
 * CRevDuctWorkPressureDropCalculation with the UI application; only the type argument and command
 * id set it apart from its two sibling calculation commands.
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
  [CommandIdAttribute(CommandId.CcHvacPressureDrop)]
  public class CExtDuctWorkPressureDropCalculationNew : CExtBaseCommand
  {
    /// <summary>
    /// Success is whatever Do returns; nothing is caught or changed here.
    /// </summary>
    private protected override bool performCommandTasks()
    {
      var calculationCommon = new CalculationsCommon<CRevDuctWorkPressureDropCalculation>(m_uiApplication);
      return calculationCommon.Do();
    }
  }
}
