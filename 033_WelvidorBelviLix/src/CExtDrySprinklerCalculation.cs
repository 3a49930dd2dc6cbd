/*
 * Runs the dry sprinkler calculation as a Revit command by handing the UI application to the
 * shared calculation runner and returning its result.
 */
using System;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.CommandDrySprinklerCalculation)]
    public class CExtDrySprinklerCalculation : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevDrySprinklerCalculation> calculations = null;

            calculations = new CalculationsCommon<CRevDrySprinklerCalculation>(m_uiApplication);
            // GC.KeepAlive keeps the command object reachable until Do has returned; the result is
            // held in res so it can be returned after that call.
            bool res= calculations.Do();GC.KeepAlive(this);
            return res;

        }
    }
}
