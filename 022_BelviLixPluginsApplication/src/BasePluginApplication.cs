using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Application
{
    /// <summary>
    /// Base of the plug-in applications: their name and the usage statistics they record.
    /// </summary>
    public abstract class BasePluginApplication
    {
        protected BasePluginApplication(string pluginName)
        {
            PluginName = pluginName;
        }

        public string PluginName { get; }

        public List<string> RecordedStatistics { get; } = new List<string>();

        public void AddStatistics(object sender, Statistics.Action action, string productCode, string productName, string productClass, string customClass)
        {
            RecordedStatistics.Add(string.Join(";", DateTime.Now.ToString("s"), PluginName, action, productCode, productName, productClass, customClass));
        }
    }
}
