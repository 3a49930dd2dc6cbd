/*
 * Runs the pipe-work sizing calculation by handing the UI application to CalculationsCommon
 * specialised with CRevPipeWorkSizing and returning its Do result as the command outcome; the
 * attributes request no dataset and name the virtual database content to load.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.PipeWorkSizingNew)]
    [ARevDatasetDemandAttribute(false)]
    [TransactionAttribute(TransactionMode.Manual)]
    [ARevVirtualDbContentId(VirtualDataContentId.Destination_EHangers, VirtualDataContentId.Common)]
    public class CExtPipeWorkSizingNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevPipeWorkSizing>? calculationsCommon = new CalculationsCommon<CRevPipeWorkSizing>(m_uiApplication);
            return calculationsCommon.Do();
        }
    }
}
