// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): sprinkler pipe sizing: water velocity at most 6 m/s over the sprinkler pipe series (25 mm and up).
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevSprinklerSizing : CRevSizingCalculation
    {
        public override Domain domain => Domain.DomainPiping;

        protected override double maxVelocity => 6.0;

        protected override double[] roundSeries => new double[] { 25, 32, 40, 50, 65, 80, 100, 150, 200 };
    }
}
