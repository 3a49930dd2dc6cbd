using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;

namespace DalneNex.Connect.Common.Extensions
{
    /// <summary>
    /// Conversions used when features report their steps.
    /// </summary>
    public static class FeatureExtensions
    {
        public static FeatureStatus ToFeatureStatus(this bool succeeded) => succeeded ? FeatureStatus.Start : FeatureStatus.Cancel;

        public static string ToStartStepString(this FeatureStep step) => "Start" + step;
    }
}
