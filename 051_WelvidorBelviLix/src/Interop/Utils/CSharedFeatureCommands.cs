// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Ids of the features the shared commands run; the id is the feature row's Id, and the
    /// features run in the order of their ids.
    /// </summary>
    public static class CSharedFeatureCommands
    {
        /// <summary>
        /// The parts of the electrical data update.
        /// </summary>
        public enum UpdateParameterFeature
        {
            feature_updateCircuitNumber = 1,
            feature_updateCablePacket,
            feature_updateSupplyLengths,
            feature_updateWireData,
            feature_updateLongestBranchLength
        }
    }
}
