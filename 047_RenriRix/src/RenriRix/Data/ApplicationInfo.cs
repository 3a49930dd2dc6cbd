using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriRix.Data
{
    /// <summary>
    /// The calling application as the catalogue sees it: id, platform code and version.
    /// </summary>
    public class ApplicationInfo
    {
        [JsonProperty("Id")]
        public string ID { get; set; }

        [JsonProperty("Platform")]
        public string Platform { get; set; }

        [JsonProperty("Platforms")]
        public List<string> Platforms { get; set; }

        [JsonProperty("Version")]
        public int Version { get; set; }
    }
}
