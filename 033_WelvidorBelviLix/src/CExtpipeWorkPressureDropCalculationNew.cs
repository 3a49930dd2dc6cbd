/*
 * Runs the pipe pressure drop command by constructing a CalculationsCommon object typed with the
 * pressure drop calculation class and returning the result of its Do. The attribute declares the
 * piping and property calculation content ids, and no dataset is demanded.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Calculation;
    using Welvidor.BelviLix.Interop.Calculation;
    using System;

    [CommandId(CommandId.PipePressureDrop), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevVirtualDbContentId(VirtualDataContentId.AptpPiping, VirtualDataContentId.AptpPropertyCalculation)]
    public class CExtpipeWorkPressureDropCalculationNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevPipeWorkPressureDropCalculation> common = null;
            common = new CalculationsCommon<CRevPipeWorkPressureDropCalculation>(m_uiApplication);
            bool result = common.Do();
            System.GC.KeepAlive(this);
            return result;
        }
    }
}
