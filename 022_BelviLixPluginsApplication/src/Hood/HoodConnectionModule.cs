/*
 * Hood connection base: implementers run the insert operation from the plugin version, application
 * name and system maps, and return a Hood.
 */
using System.Collections.Generic;
using BelviLix.Plugins.Models.Hood;
using BelviLix.Plugins.Application.ConnectionModule;

namespace BelviLix.Plugins.Application.Hood
{
    public abstract class HoodConnectionModule : BaseConnectionModule
    {
        public abstract Models.Hood.Hood StartInsertOperation(System.Version pluginVersion, string applicationName, Dictionary<long, string> supplySystems, Dictionary<long, string> exhaustSystems);
    }
}
