/*
 * Operating system details for a report: name, platform ID, version, service pack and culture.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace RenriRix.Data.Report
{
    public class ReportOSInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("platformid")]
        public string PlatformID { get; set; }

        [JsonIgnore]
        public Version Version { get; set; }

        /// <summary>
        /// Parses on read, so a malformed string throws, and a null string clears Version.
        /// </summary>
        [JsonProperty("version")]
        public string VersionStr { get => Version?.ToString(); set => Version = value != null ? Version.Parse(value) : null; }

        [JsonProperty("servicepack")]
        public string ServicePack { get; set; }

        [JsonProperty("culture")]
        public CultureInfo Culture { get; set; }
    }
}
