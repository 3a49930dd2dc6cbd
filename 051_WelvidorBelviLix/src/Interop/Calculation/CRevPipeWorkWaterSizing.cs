// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): domestic water sizing: water velocity at most 2 m/s over the pipe series' nominal sizes.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPipeWorkWaterSizing : CRevSizingCalculation
    {
        public override Domain domain => Domain.DomainPiping;

        protected override double maxVelocity => 2.0;

        protected override double[] roundSeries => new double[] { 10, 15, 20, 25, 32, 40, 50, 65, 80, 100, 125, 150 };
    }
}
