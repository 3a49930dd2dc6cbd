using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What the stress calculation reports: the check configuration's factors it ran with.</summary>
    public class CalculateSHTelemetryInfo : TelemetryBaseInfo
    {
        /// <summary>The calculated support's family code and its manufacturer.</summary>
        public string Code { get; set; }

        public string ManufactureID { get; set; }

        public double ConstantLoadFactor { get; set; }

        public double JointCoeff { get; set; }

        public double SlenderValuePull { get; set; }

        public double SlenderValuePush { get; set; }

        public double DeflectionValue { get; set; }

        public double SafetyFactor { get; set; }

        public double StrengthReductFactor { get; set; }

        public double NetSectCoeff { get; set; }
    }
}
