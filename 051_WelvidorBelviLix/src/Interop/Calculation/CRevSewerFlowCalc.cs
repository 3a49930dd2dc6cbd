// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): sewer flow: the drainage devices' flows summed into every pipe towards the outlet, nothing more.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevSewerFlowCalc : CRevCalculationBase
    {
        public override Domain domain => Domain.DomainPiping;

        protected override void calculateCurve(CRevCurveElement curve, double flow)
        {
        }
    }
}
