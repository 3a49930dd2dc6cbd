/*
 * Builds an OperationSwitchInfo from a FeatureData, returning null for null input and using
 * "Unknown" for a missing key or module key.
 */
using RenriRix.Data;
using RenriRix.Data.Cloud;

namespace RenriRix.Extensions
{
    public static class FeatureDataExtensions
    {
        public static OperationSwitchInfo ToOperationSwitchInfo(this FeatureData data)
        {
            if (data is null) return null;
            return new OperationSwitchInfo()
            {
                FeatureKey = data.Key ?? "Unknown",
                ModuleKey = data.ModuleKey ?? "Unknown",
            };
        }
    }
}
