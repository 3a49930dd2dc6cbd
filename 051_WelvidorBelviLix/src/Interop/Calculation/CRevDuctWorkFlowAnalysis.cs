// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): duct flow analysis: the terminals' flows summed into every duct, nothing more.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDuctWorkFlowAnalysis : CRevCalculationBase
    {
        public override Domain domain => Domain.DomainHvac;

        protected override void calculateCurve(CRevCurveElement curve, double flow)
        {
        }
    }
}
