using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenriRix.Data;

namespace RenriRix.Config
{
    /// <summary>
    /// The features of the loaded configuration, and the feature now running.
    /// </summary>
    public class FeatureConfigManager
    {
        internal FeatureConfigManager() { }

        public string DefaultFeatureKeyValue => "DalneNexSearch";

        private FeatureData activeFeature;

        /// <summary>The feature now running; a feature that becomes active starts its own meta data.</summary>
        public FeatureData ActiveFeature
        {
            get => activeFeature;
            set
            {
                activeFeature = value;
                ActiveFeatureMetaData = value == null ? null : new FeatureMetaData(value);
            }
        }

        public FeatureMetaData ActiveFeatureMetaData { get; set; }

        public string CurrentFeatureKey => ActiveFeature?.Key;

        public FeatureData GetFeature(string key) => ConfigManager.Config?.GetFeature(key);

        /// <summary>The feature as the caller's own feature type (its JSON read into T).</summary>
        public T GetFeature<T>(string key) where T : FeatureData
        {
            var feature = GetFeature(key);
            return feature == null ? null : Convert<T>(feature);
        }

        public List<T> GetFeatures<T>() where T : FeatureData
        {
            var features = ConfigManager.Config?.FeaturesList;
            return features == null ? new List<T>() : features.Select(Convert<T>).ToList();
        }

        private static T Convert<T>(FeatureData feature) where T : FeatureData
        {
            return feature as T ?? JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(feature));
        }
    }
}
