#nullable enable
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
    /// <summary>
    /// The calculator is null when the constructor without one is used.
    /// </summary>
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
    }
}
