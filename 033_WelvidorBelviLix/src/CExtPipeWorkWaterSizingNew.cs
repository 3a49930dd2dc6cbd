/*
 * Runs the water sizing command by constructing a CalculationsCommon object typed with the water
 * sizing class and returning the result of its Do. The attribute declares the water and property
 * calculation content ids, and no dataset is demanded.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Calculation;
    using Welvidor.BelviLix.Interop.Calculation;
    using System;

    [CommandId(CommandId.WaterSizing), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false), ARevVirtualDbContentId(VirtualDataContentId.AptpWater, VirtualDataContentId.AptpPropertyCalculation)]
    public class CExtPipeWorkWaterSizingNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevPipeWorkWaterSizing> common = null;
            common = new CalculationsCommon<CRevPipeWorkWaterSizing>(m_uiApplication);
            bool result = common.Do();
            System.GC.KeepAlive(this);
            return result;
        }
    }
}
