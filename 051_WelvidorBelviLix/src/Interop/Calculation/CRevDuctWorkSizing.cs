// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): duct sizing: air velocity at most 4 m/s over the round duct series.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDuctWorkSizing : CRevSizingCalculation
    {
        public override Domain domain => Domain.DomainHvac;

        protected override double maxVelocity => 4.0;

        protected override double[] roundSeries => new double[] { 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250 };
    }
}
