/*
 * Runs a network calculation with a calculator of type TCalc inside a Revit transaction named
 * after that type. The calculator is either given to the constructor or created on the first Do
 * call, and later calls reuse that same object. On failure, the first warning the calculator
 * recorded is shown as an error message.
 */
#nullable enable
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views;

namespace Welvidor.BelviLix.Features.Calculation
{
    public class CalculationsCommon<TCalc> : FeatureImplementationBase where TCalc : CRevCalculationBase
    {
        private TCalc? calculator = null;

        public CalculationsCommon(UIApplication uiApp, TCalc calc) : base(uiApp)
        {
            calculator = calc;
        }

        public CalculationsCommon(UIApplication uiApp) : base(uiApp)
        {
        }

        /// <summary>
        /// Runs the calculation on the network of the element selected beforehand (else one the
        /// user picks), in one transaction that is kept only when the calculation succeeds.
        /// </summary>
        public override bool Do()
        {
            // CreateInstance needs TCalc to have a public parameterless constructor and throws
            // otherwise.
            calculator ??= System.Activator.CreateInstance<TCalc>();
            var start = new CRevSelection(UiDocument).selectElement(true, CRevString.localStr(0, "Select an element of the network"));
            if (start == null)
            {
                // When no element comes back from the pick, the command ends before any
                // transaction is started.
                return false;
            }
            using (var transaction = new Transaction(Document, typeof(TCalc).Name))
            {
                transaction.Start();
                if (!calculator.calculate(new CRevElement(start)))
                {
                    transaction.RollBack();
                    // Takes the first entry across all warnings; when there is none, code 0 and a
                    // generic text are shown.
                    var first = calculator.warnings.SelectMany(w => w.warningsAndErrors).FirstOrDefault();
                    Welvidor.BelviLix.Interop.Utils.CRevUIUtils.errMsg(first?.code ?? 0, first?.description ?? "The calculation failed.");
                    return false;
                }
                transaction.Commit();
                return true;
            }
        }
    }
}
