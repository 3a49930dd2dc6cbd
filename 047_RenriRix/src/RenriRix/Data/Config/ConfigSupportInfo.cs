/*
 * Holds the support email address from the online settings.
 */
using Newtonsoft.Json;

namespace RenriRix.Data.Config
{
    public class ConfigSupportInfo
    {
        [JsonProperty("SupportEmailAddress")]
        public string SupportEmailAddress { get; set; }
    }
}
