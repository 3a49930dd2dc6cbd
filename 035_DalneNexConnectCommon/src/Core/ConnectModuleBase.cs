using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Base of the Connect modules: loads the module's settings and lists the feature commands of
    /// its assembly.
    /// </summary>
    public abstract class ConnectModuleBase
    {
        /// <summary>
        /// The module's key; the configuration's features name their module by it.
        /// </summary>
        public abstract string Key { get; protected set; }

        public bool IsLoaded { get; protected set; }

        /// <summary>
        /// The module runs on its own (started by the host from its own manifest): no Connect
        /// application listens to its features.
        /// </summary>
        public bool IsStandalone => !ConnectFeatureBase.HasFeatureListener;

        /// <summary>The module's features with the command type that runs each.</summary>
        public Dictionary<ConnectFeatureInfo, Type> Features { get; set; } = new Dictionary<ConnectFeatureInfo, Type>();

        /// <summary>
        /// Takes the configuration's state (enabled, visible, name) onto the module's features of
        /// the same key.
        /// </summary>
        protected void ApplyChanges(List<ConnectFeatureInfo> featureInfos)
        {
            foreach (var info in featureInfos ?? new List<ConnectFeatureInfo>())
            {
                var own = Features.Keys.FirstOrDefault(f => f.Key == info.Key);
                if (own == null || own == info) continue;
                own.IsEnabled = info.IsEnabled;
                own.IsVisible = info.IsVisible;
                own.FeatureName = info.FeatureName ?? own.FeatureName;
            }
        }

        /// <summary>
        /// The module's feature commands: the concrete types of its assembly that are a T and
        /// a feature, without the ignored ones.
        /// </summary>
        public List<Type> FeatureTypes { get; } = new List<Type>();

        public abstract void LoadModule<T>(bool checkForUpdates, out T appSettings, params object[] parameters) where T : class;

        public abstract bool TryUpdateModuleFeaturesAndUI(List<ConnectFeatureInfo> featureInfos);

        public abstract bool IsRibbonTabVisible();

        protected void InitializeFeatureListForModule<T>(Assembly assembly)
        {
            FeatureTypes.Clear();
            FeatureTypes.AddRange(assembly.GetTypes().Where(t => !t.IsAbstract
                && typeof(T).IsAssignableFrom(t)
                && typeof(IConnectFeature).IsAssignableFrom(t)
                && !typeof(IIgnoreFeature).IsAssignableFrom(t)));
            // Each feature command keeps its info in its static FeatureInfo, set by the module's settings.
            Features.Clear();
            foreach (var type in FeatureTypes)
                if (type.GetProperty("FeatureInfo", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) is ConnectFeatureInfo info)
                    Features[info] = type;
        }
    }
}
