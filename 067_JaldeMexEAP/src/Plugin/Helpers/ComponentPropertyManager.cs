/*
 * Caches, per component type, the PropertyContainer the calculation service returns. GetCompConfig
 * answers from the cache and asks the service only on a miss. UpdateAndGetCompConfig always asks
 * again with caller-supplied defaults and replaces the cached entry. Both build their request in
 * GetConfigFromServer, which stamps it with the type's full name, the configured regulation area
 * and the UI culture name.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Helpers
{
    /// <summary>
    /// Hands out each component type's property configuration, asked of the calculation service once per type
    /// (with the application's regulation area and language) and kept for the session.
    /// </summary>
    public class ComponentPropertyManager : IComponentPropertyManager
    {
        /// <summary>
        /// Keyed by Type, so two types with the same name from different assemblies get separate
        /// entries; nothing is ever removed.
        /// </summary>
        private readonly Dictionary<Type, PropertyContainer> configs = new Dictionary<Type, PropertyContainer>();

        private ComponentPropertyManager() { }

        public static ComponentPropertyManager Instance
        {
            get { return ThreadSafeSingleton<ComponentPropertyManager>.Instance; }
        }

        public PropertyContainer GetCompConfig(Type compType)
        {
            PropertyContainer config;
            if (!configs.TryGetValue(compType, out config))
            {
                config = GetConfigFromServer(compType);
                configs[compType] = config;
            }
            return config;
        }

        /// <summary>
        /// Called directly, it bypasses the cache and leaves it untouched; Language is the culture
        /// name, for example fr-FR.
        /// </summary>
        public PropertyContainer GetConfigFromServer(Type compType, Dictionary<string, string> defaultParams = null)
        {
            var param = new PropertyContainerParam
            {
                ComponentType = compType.FullName,
                RegulationArea = PluginManager.Instance.GetApplicationRegulationArea(),
                Language = PluginManager.Instance.GetApplicationCulture().Name
            };
            if (defaultParams != null)
            {
                foreach (KeyValuePair<string, string> kv in defaultParams)
                {
                    param.ParamDefaults[kv.Key] = kv.Value;
                }
            }
            return PluginManager.Instance.GetCalculationService().GetPropertyContainer(param);
        }

        /// <summary>
        /// Later GetCompConfig calls for compType return this result until the next update.
        /// </summary>
        public PropertyContainer UpdateAndGetCompConfig(Type compType, Dictionary<string, string> defaultParams)
        {
            PropertyContainer config = GetConfigFromServer(compType, defaultParams);
            configs[compType] = config;
            return config;
        }
    }
}
