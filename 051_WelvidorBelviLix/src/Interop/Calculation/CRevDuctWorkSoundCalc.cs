// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): ductwork sound: the flow noise each duct makes, as sound power level from the air velocity and the section (L_W = 7 + 50 lg v + 10 lg A, v in m/s, A in m²).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDuctWorkSoundCalc : CRevCalculationBase
    {
        public override Domain domain => Domain.DomainHvac;

        /// <summary>The flow noise of each duct of the last run, dB (sound power level), by element id.</summary>
        public Dictionary<long, double> soundPowerLevels { get; } = new Dictionary<long, double>();

        /// <summary>The sound power level, dB, of air at the velocity (m/s) through the section (m²).</summary>
        public static double flowNoise(double velocity, double area) => 7 + 50 * Math.Log10(velocity) + 10 * Math.Log10(area);

        protected override void calculateCurve(CRevCurveElement curve, double flow)
        {
            var area = crossSection(curve);
            if (area <= 0)
            {
                warn(curve.element, 0, "The curve has no size.", true);
                return;
            }
            soundPowerLevels[curve.Id64] = flowNoise(flow / area, area);
        }
    }
}
