using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Helpers
{
    /// <summary>
    /// Provides the property configuration of components.
    /// </summary>
    public interface IComponentPropertyManager
    {
        /// <summary>
        /// Gets basic configuration of the specified type(enumerator) from local serialized configuration
        /// </summary>
        /// <param name="compType">The type of which the specific configuration is about to be got.</param>
        PropertyContainer GetCompConfig(Type compType);

        /// <summary>
        /// Gets basic configuration of the specified type(enumerator) from database services.
        /// </summary>
        /// <param name="compType">The type of which the specific configuration is about to be got.</param>
        PropertyContainer GetConfigFromServer(Type compType, Dictionary<string, string> defaultParams = null);

        /// <summary>
        /// Unlike the two getters above, this one has no optional defaultParams, so callers must
        /// always pass a dictionary, even an empty one, when asking for an updated configuration of
        /// compType.
        /// </summary>
        PropertyContainer UpdateAndGetCompConfig(Type compType, Dictionary<string, string> defaultParams);
    }
}
