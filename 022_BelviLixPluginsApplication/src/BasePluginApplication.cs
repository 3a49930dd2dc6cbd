using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models.CustomerData;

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

        public PlatformSettings PlatformSettings { get; set; }

        public CustomerData CustomerData { get; set; }

        /// <summary>Takes the customer data the host set for this plug-in.</summary>
        public virtual void Initialize()
        {
            CustomerData = CustomerSpecificData.Current;
        }

        public string GetAssemblyPluginVersion() => GetType().Assembly.GetName().Version.ToString();

        /// <summary>Writes a note of a failure to the trace log; e may be null.</summary>
        public virtual void WriteLogComment(Exception e, string comment)
        {
            System.Diagnostics.Trace.WriteLine(PluginName + ": " + comment + " " + e);
        }

        public static void ShowException(Exception ex, string caption)
        {
            MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void AddStatistics(object sender, Statistics.Action action, string productCode, string productName, string productClass, string customClass)
        {
            RecordedStatistics.Add(string.Join(";", DateTime.Now.ToString("s"), PluginName, action, productCode, productName, productClass, customClass));
        }
    }
}
