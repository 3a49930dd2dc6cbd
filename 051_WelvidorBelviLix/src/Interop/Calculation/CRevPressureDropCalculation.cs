// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): pressure drop of each curve by Darcy-Weisbach, with the friction factor of Haaland's formula over the type's roughness; written on the curve's connectors.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract class CRevPressureDropCalculation : CRevCalculationBase
    {
        /// <summary>Density of the fluid, kg/m³.</summary>
        protected abstract double density { get; }

        /// <summary>Kinematic viscosity of the fluid, m²/s.</summary>
        protected abstract double viscosity { get; }

        /// <summary>The pressure drop of each curve of the last run, Pa, by element id.</summary>
        public System.Collections.Generic.Dictionary<long, double> pressureDrops { get; } = new System.Collections.Generic.Dictionary<long, double>();

        protected override void calculateCurve(CRevCurveElement curve, double flow)
        {
            var d = hydraulicDiameter(curve);
            var area = crossSection(curve);
            if (d <= 0 || area <= 0)
            {
                warn(curve.element, 0, "The curve has no size.", true);
                return;
            }
            var velocity = flow / area;
            var reynolds = velocity * d / viscosity;
            var roughness = ToMeters(curve.curveType.curveType?.Roughness ?? 0);
            double friction = reynolds < 2300
                ? 64 / Math.Max(reynolds, 1e-9)
                : 1 / Math.Pow(-1.8 * Math.Log10(Math.Pow(roughness / d / 3.7, 1.11) + 6.9 / reynolds), 2);
            var drop = friction * ToMeters(curve.length) / d * density * velocity * velocity / 2;
            pressureDrops[curve.Id64] = drop;
            foreach (var c in curve.endConnectors) c.connector.PressureDrop = UnitUtils.ConvertToInternalUnits(drop, UnitTypeId.Pascals);
        }
    }
}
