// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): sizing: each curve gets the smallest size of its series whose flow velocity stays within the limit.
using System.Linq;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract class CRevSizingCalculation : CRevCalculationBase
    {
        /// <summary>The highest flow velocity allowed, m/s.</summary>
        protected abstract double maxVelocity { get; }

        /// <summary>The round sizes offered, mm, smallest first.</summary>
        protected abstract double[] roundSeries { get; }

        /// <summary>Width steps of a rectangular curve, mm.</summary>
        protected virtual double rectangularStep => 50;

        protected override void calculateCurve(CRevCurveElement curve, double flow)
        {
            var area = flow / maxVelocity;
            if (curve.isRound())
            {
                var size = roundSeries.FirstOrDefault(d => System.Math.PI * d * d / 4e6 >= area);
                if (size == 0)
                {
                    size = roundSeries.Last();
                    warn(curve.element, 0, "The flow needs a size above the series; the largest is used.");
                }
                curve.mepCurve.Diameter = FromMillimeters(size);
            }
            else
            {
                // The height stays; the width grows in steps until the section carries the flow.
                var height = ToMeters(curve.mepCurve.Height);
                if (height <= 0) return;
                var width = System.Math.Ceiling(area / height * 1000 / rectangularStep) * rectangularStep;
                curve.mepCurve.Width = FromMillimeters(System.Math.Max(rectangularStep, width));
            }
        }
    }
}
