/*
 * Runs the heating balancing command by constructing a CalculationsCommon object typed with the
 * pipe work balancing class and returning the result of its Do. The attribute declares the piping
 * and property calculation content ids, and no dataset is demanded.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Calculation;
    using Welvidor.BelviLix.Interop.Calculation;
    using System;

    [CommandId(CommandId.HeatingBalancing), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevVirtualDbContentId(VirtualDataContentId.AptpPiping, VirtualDataContentId.AptpPropertyCalculation)]
    public class CExtPipeWorkBalancingNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevPipeWorkBalancing> common = null;
            common = new CalculationsCommon<CRevPipeWorkBalancing>(m_uiApplication);
            bool result = common.Do();
            System.GC.KeepAlive(this);
            return result;
        }
    }
}
