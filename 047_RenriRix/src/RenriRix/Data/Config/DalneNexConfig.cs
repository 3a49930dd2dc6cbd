/*
 * Root of the online configuration, holding settings, named endpoints and features. Features
 * arrive as a JSON list and are kept in a dictionary by key. GetUrl and GetFeature look entries up
 * case-insensitively unless asked otherwise, and return null for an empty key, missing data or no
 * match.
 */
using RenriRix.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RenriRix.Utils;

namespace RenriRix.Data.Config
{
    public class DalneNexConfig
    {
        [JsonProperty("Settings")]
        public ConfigOnlineSettings Settings { get; set; }

        [JsonProperty("Endpoints"), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, string> Endpoints { get; set; }

        [JsonIgnore]
        public Dictionary<string, FeatureData> Features { get; set; }

        [JsonProperty("Features")]
        public List<FeatureData> FeaturesList
        {
            get => Features?.Values.ToList();
            // Filtering by distinct key comes before ToDictionary, which throws on duplicate keys.
            // A null list clears Features.
            set => Features = value?.Distinct(f => f.Key).ToList().ToDictionary(f => f.Key, f => f);
        }

        public string GetUrl(DalneNexUrl key)
        {
            // Uses the enum member's name as the key, matched without regard to case.
            var stringKey = key.ToString();
            return GetUrl(stringKey);
        }
        public string GetUrl(string key, bool caseSensitive = false)
        {
            if (string.IsNullOrEmpty(key) || Endpoints == null || Endpoints.Count == 0)
                return null;

            if (!caseSensitive)
            {
                // Resolves the stored key that matches ignoring case, so "search" finds a stored
                // "Search". If stored keys differ only by case, the first one enumerated wins.
                key = Endpoints.Keys.FirstOrDefault(fk => fk?.ToUpper() == key.ToUpper());
                if (key == null)
                    return null;
            }

            return Endpoints.TryGetValue(key, out var value) ? value : null;
        }

        public FeatureData GetFeature(string key, bool caseSensitive = false)
        {
            if (string.IsNullOrEmpty(key) || Features == null || Features.Count == 0)
                return null;

            if (!caseSensitive)
            {
                // Uses the same case-insensitive resolution as GetUrl.
                key = Features.Keys.FirstOrDefault(fk => fk?.ToUpper() == key.ToUpper());
                if (key == null)
                    return null;
            }

            return Features.TryGetValue(key, out var value) ? value : null;
        }
    }
}
