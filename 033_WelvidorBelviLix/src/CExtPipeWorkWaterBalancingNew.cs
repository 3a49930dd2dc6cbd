/*
 * Runs water balancing the same way: CalculationsCommon parameterised with
 * CRevPipeWorkWaterBalancing is built from the UI application, and its Do result becomes the
 * command's success value. Its virtual database content names source fittings plus common data.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.PipeWorkWaterBalancingNew)]
    [ARevDatasetDemandAttribute(false)]
    [TransactionAttribute(TransactionMode.Manual)]
    [ARevVirtualDbContentId(VirtualDataContentId.Source_Fittings, VirtualDataContentId.Common)]
    public class CExtPipeWorkWaterBalancingNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevPipeWorkWaterBalancing>? calculationsCommon = new CalculationsCommon<CRevPipeWorkWaterBalancing>(m_uiApplication);
            return calculationsCommon.Do();
        }
    }
}
