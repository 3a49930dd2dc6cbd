using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;

namespace DalneNex.Connect.Common.Extensions
{
    /// <summary>
    /// Conversions used when features report their steps.
    /// </summary>
    public static class FeatureExtensions
    {
        public static FeatureStatus ToFeatureStatus(this bool succeeded) => succeeded ? FeatureStatus.Start : FeatureStatus.Cancel;

        public static string ToStartStepString(this FeatureStep step) => "Start" + step;

        /// <summary>
        /// The end status sent in a feature's metric: a switch, cancel or failure as such, else what
        /// the browse result tells.
        /// </summary>
        public static FunctionEndStatus ToFunctionEndStatus(this FeatureStatus status, BrowseResult result)
        {
            switch (status)
            {
                case FeatureStatus.Switch:
                    return FunctionEndStatus.Switch;
                case FeatureStatus.Cancel:
                    return FunctionEndStatus.Cancel;
                case FeatureStatus.Failed:
                    return FunctionEndStatus.Failed;
                default:
                    return result?.GetFunctionEndStatus() ?? (status == FeatureStatus.Start ? FunctionEndStatus.Success : FunctionEndStatus.Unknown);
            }
        }
    }
}
