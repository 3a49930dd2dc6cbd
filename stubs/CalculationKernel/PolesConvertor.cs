// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes
{
    using System;

    /// <summary>Converts pole labels such as "3P3D" or "4P3D+NR" to and from PolesTypeEnum.</summary>
    public static class PolesConvertor
    {
        public static PolesTypeEnum GetPoleEnum(string label)
        {
            var s = (label ?? string.Empty).Replace("Poles_", string.Empty).Replace("+", string.Empty).ToUpperInvariant();
            foreach (PolesTypeEnum p in Enum.GetValues(typeof(PolesTypeEnum)))
                if (p.ToString().Substring(6).ToUpperInvariant() == s) return p;
            return PolesTypeEnum.Poles_4P4d;
        }

        public static string GetPoleLabel(PolesTypeEnum poles) { return poles.ToString().Substring(6); }
    }
}
