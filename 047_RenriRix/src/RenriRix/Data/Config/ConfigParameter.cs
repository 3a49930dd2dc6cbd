/*
 * Parameters describing the caller's market area, language, platform and component versions, with
 * unset values left out of the JSON. Each Version is exposed through a string twin that writes
 * three components and parses on read.
 */
using System;
using Newtonsoft.Json;

namespace RenriRix.Data.Config
{
    public class ConfigParameter
    {
        [JsonProperty("area", NullValueHandling = NullValueHandling.Ignore)]
        public string MarketArea { get; set; }

        [JsonProperty("lang", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        [JsonProperty("platformid", NullValueHandling = NullValueHandling.Ignore)]
        public string PlatformID { get; set; }


        [JsonProperty("ctrlver", NullValueHandling = NullValueHandling.Ignore)]
        public string ControllerVersionStr { get => ControllerVersion?.ToString(3); set => ControllerVersion = value != null ? Version.Parse(value) : null; }
        [JsonIgnore]
        public Version ControllerVersion { get; set; }
        [JsonProperty("pluginver", NullValueHandling = NullValueHandling.Ignore)]
        public string ConnectVersionStr { get => ConnectVersion?.ToString(3); set => ConnectVersion = value != null ? Version.Parse(value) : null; }
        [JsonIgnore]
        public Version ConnectVersion { get; set; }
        /// <summary>
        /// Sent as a plain integer rather than as a version string.
        /// </summary>
        [JsonProperty("belvilixver", NullValueHandling = NullValueHandling.Ignore)]
        public int? BelviLixVersion { get; set; }
        [JsonProperty("platformver", NullValueHandling = NullValueHandling.Ignore)]

        public string PlatformVersionnStr { get => PlatformVersion?.ToString(3); set => PlatformVersion = value != null ? Version.Parse(value) : null; }

        [JsonIgnore]
        public Version PlatformVersion { get; set; }
    }
}
