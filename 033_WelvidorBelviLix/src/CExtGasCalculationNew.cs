/*
 * Runs the gas calculation command by constructing a CalculationsCommon object typed with the gas
 * calculation class and returning the result of its Do. The attribute lists the gas, base and
 * property calculation content ids the command declares, and no dataset is demanded.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Calculation;
    using Welvidor.BelviLix.Interop.Calculation;
    using System;

    [CommandId(CommandId.GasCalculation), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevVirtualDbContentId(VirtualDataContentId.AptpGas, VirtualDataContentId.AptpBase, VirtualDataContentId.AptpPropertyCalculation)]
    public class CExtGasCalculationNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevGasCalculation> common = null;
            common = new CalculationsCommon<CRevGasCalculation>(m_uiApplication);
            bool result = common.Do();
            System.GC.KeepAlive(this);
            return result;
        }
    }
}
