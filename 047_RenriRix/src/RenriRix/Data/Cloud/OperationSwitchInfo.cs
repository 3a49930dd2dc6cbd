/*
 * Pairs a module key with a feature key under the same JSON names.
 */
using Newtonsoft.Json;

namespace RenriRix.Data.Cloud
{
    public class OperationSwitchInfo
    {
        [JsonProperty("ModuleKey")]
        public string ModuleKey { get; set; }

        [JsonProperty("FeatureKey")]
        public string FeatureKey { get; set; }
    }
}
