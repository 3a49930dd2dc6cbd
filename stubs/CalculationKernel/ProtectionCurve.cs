// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    /// <summary>
    /// Tripping band of a breaker set at Ir: inverse-time thermal part t = k / ((I/Ir)² − 1) with k = 30 s (low edge)
    /// and 120 s (high edge), then the magnetic trip at Im = multiple · Ir (±20 %), 10 ms below it.
    /// </summary>
    public class ProtectionCurve
    {
        public ProtectionCurve(double ir, double multiple, bool adjustable)
        {
            Ir = ir; Im = ir * multiple;
            LowPoints = Band(30, Im * 0.8);
            HighPoints = Band(120, Im * 1.2);
            Settings.ThermalSettings.IsILongDelayApplicable = adjustable;
            Settings.ThermalSettings.ILongThreshold = ir;
            foreach (var f in new[] { 0.4, 0.5, 0.63, 0.8, 0.9, 1.0 }) Settings.ThermalSettings.ILongDelayValues.Add(f);
            Settings.MagneticSettings.IsIShortDelayApplicable = adjustable;
            Settings.MagneticSettings.IShortThreshold = multiple;
            Settings.InstantaneousSettings.IsIInstantaneousApplicable = true;
            Settings.InstantaneousSettings.IInstantaneousThreshold = Im;
            Settings.InstantaneousSettings.TInstantaneousDelay = 0.01;
        }
        public double Ir { get; }
        public double Im { get; }
        public List<ProtectionCurvePoint> LowPoints { get; }
        public List<ProtectionCurvePoint> HighPoints { get; }
        public ProtectionSettings Settings { get; } = new ProtectionSettings();

        private List<ProtectionCurvePoint> Band(double k, double im)
        {
            var points = new List<ProtectionCurvePoint>();
            for (var m = 1.1; m * Ir < im; m *= 1.3)
                points.Add(new ProtectionCurvePoint(m * Ir, k / (m * m - 1)));
            var m2 = im / Ir * (im / Ir);
            points.Add(new ProtectionCurvePoint(im, Math.Max(k / (m2 - 1), 0.01)));
            points.Add(new ProtectionCurvePoint(im, 0.01));
            points.Add(new ProtectionCurvePoint(im * 10, 0.01));
            return points;
        }
    }
}
