using System.Collections.Generic;
using RenriRix.Enums;
using RenriRix.Utils;

namespace RenriRix.Config
{
    /// <summary>
    /// The URLs of the loaded configuration, by key.
    /// </summary>
    public class EndpointConfigManager
    {
        internal EndpointConfigManager() { }

        public string GetUrl(DalneNexUrl key) => ConfigManager.Config?.GetUrl(key);

        public string GetUrl(string key) => ConfigManager.Config?.GetUrl(key);

        public string GetDefaultHelpUrl() => GetUrl(DalneNexUrl.DalneNexHelp);

        /// <summary>The URL under the feature's help key, else the default help URL.</summary>
        public string GetFeatureHelpUrl(string featureKey)
        {
            var helpKey = ConfigManager.Feature.GetFeature(featureKey)?.HelpKey;
            return (string.IsNullOrEmpty(helpKey) ? null : GetUrl(helpKey)) ?? GetDefaultHelpUrl();
        }

        /// <summary>The hosts of every configured URL.</summary>
        public HashSet<string> GetValidUrlHostSet()
        {
            var hosts = new HashSet<string>();
            var endpoints = ConfigManager.Config?.Endpoints;
            if (endpoints == null) return hosts;
            foreach (var url in endpoints.Values)
            {
                var host = InternetUtils.GetHost(url);
                if (!string.IsNullOrEmpty(host)) hosts.Add(host);
            }
            return hosts;
        }
    }
}
