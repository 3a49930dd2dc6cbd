/*
 * New sprinkler calculation command that passes the whole task to a CalculationsCommon run typed
 * with the wet sprinkler calculation.
 */
using System.Windows.Shapes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Path = System.IO.Path;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.WPFAPI;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.CmdIdCalculationNewSprinkler)]
    public class CExtSprinklerCalculationNew : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CalculationsCommon<CRevWetSprinklerCalculation> commonCalc = null;

            // A fresh helper is created on each run from the UI application, and the result of its
            // Do becomes the command's result.
            commonCalc = new CalculationsCommon<CRevWetSprinklerCalculation>(m_uiApplication);
            return commonCalc.Do();
        }
    }
}
