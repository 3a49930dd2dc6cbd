/*
 * Single shared object for the plug-in session. It builds calculation-service clients from the
 * saved address and reports the culture and regulation area that go into service requests. It also
 * times named operations into the trace log and switches items of the plug-in's ribbon tab on and
 * off once the host's ribbon exists. Settings come from the EAPSettings instance, read at the
 * moment each member needs them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Autodesk.Windows;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.Plugin
{
    /// <summary>
    /// The plug-in's session: its settings (culture, regulation area), the calculation service, the storage adapters,
    /// the ribbon's state and the log.
    /// </summary>
    public class PluginManager
    {
        public enum PerformanceMeasureType
        {
            Calculation,
            DownloadTemplates,
            ExportELV,
            ExportLoadList,
            ExportReport,
            ImportExcel,
            MigrateProject,
            NewProject,
            OpenProject,
            ValidateNetwork,
            ViewFoliotage
        }

        public enum PerformanceMeasureAction
        {
            Start,
            End
        }

        /// <summary>
        /// The last error message a dialog showed.
        /// </summary>
        public static string Error_Msg;

        /// <summary>
        /// Holds at most one running stopwatch per operation type; an entry is removed when its End
        /// is logged.
        /// </summary>
        private readonly Dictionary<PerformanceMeasureType, Stopwatch> measures = new Dictionary<PerformanceMeasureType, Stopwatch>();

        private AdapterManager adapterManager;

        private PluginManager()
        {
            RibbonResource = new RibbonResource();
        }

        public static PluginManager Instance
        {
            get { return ThreadSafeSingleton<PluginManager>.Instance; }
        }

        public AdapterManager AdapterManager
        {
            // Created on first access with the adapter type saved at that moment; changing the
            // setting later does not replace this manager.
            get { return adapterManager ?? (adapterManager = new AdapterManager(LazySingleton<EAPSettings>.Instance.AdapterType)); }
        }

        public RibbonResource RibbonResource { get; private set; }

        /// <summary>
        /// The configuration of the component being edited, read by the property grid's item sources.
        /// </summary>
        public NetComponentConfig CompConfig { get; set; }

        public bool IsOkToUpdate { get; set; }

        public bool IsOkToRegistration { get; set; }

        /// <summary>
        /// A client of the calculation service at the address the setting CalculationServiceAddress gives.
        /// </summary>
        public ICalculationService GetCalculationService()
        {
            // The limits are raised to int.MaxValue because BasicHttpBinding's default 64 KB
            // message size and reader quotas would reject large replies; a new client is created
            // on every call.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return new CalculationServiceClient(binding, new EndpointAddress(LazySingleton<EAPSettings>.Instance.CalculationServiceAddress));
        }

        public CultureInfo GetApplicationCulture()
        {
            return CultureInfo.CurrentUICulture;
        }

        public string GetApplicationRegulationArea()
        {
            return LazySingleton<EAPSettings>.Instance.RegulationArea;
        }

        public void ChangeThreadCulture()
        {
            // Both are set to the UI culture, so numbers and dates on this thread are formatted
            // the same way as the interface language; other threads keep their own cultures.
            Thread.CurrentThread.CurrentCulture = GetApplicationCulture();
            Thread.CurrentThread.CurrentUICulture = GetApplicationCulture();
        }

        public void LogPerformanceMeasureAction(PerformanceMeasureType type, PerformanceMeasureAction action)
        {
            // Start replaces any measure already running for the type, and End with no matching
            // Start does nothing. For example, Start then End for Calculation 1500 ms later writes
            // Calculation: 1500 ms to the trace.
            if (action == PerformanceMeasureAction.Start)
            {
                measures[type] = Stopwatch.StartNew();
            }
            else if (measures.ContainsKey(type))
            {
                measures[type].Stop();
                Trace.WriteLine(string.Format("{0}: {1} ms", type, measures[type].ElapsedMilliseconds));
                measures.Remove(type);
            }
        }

        public void Log(string message, Exception exception)
        {
            // Concatenation uses the exception's ToString, so the stack trace is included; a null
            // exception leaves just the message and the colon.
            Trace.WriteLine(message + ": " + exception);
        }

        /// <summary>
        /// True when another program holds the file open.
        /// </summary>
        public bool IsFileLocked(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return false;
            }
            try
            {
                // Asks for read-write access with no sharing. Any IOException, including one
                // caused by another process holding the file, is reported as locked, and on
                // success the handle is closed at once.
                using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Enables or disables every item of the plug-in's ribbon tab.
        /// </summary>
        public void EnableDisableRibbon(bool enable)
        {
            RibbonTab tab = GetRibbonTab();
            if (tab == null)
            {
                return;
            }
            foreach (RibbonPanel panel in tab.Panels)
            {
                // Only items held directly in each panel's source are visited; items nested inside
                // them keep their state.
                foreach (RibbonItem item in panel.Source.Items)
                {
                    item.IsEnabled = enable;
                }
            }
        }

        public void EnableDisableItem(string id, bool enable)
        {
            RibbonTab tab = GetRibbonTab();
            if (tab == null)
            {
                return;
            }
            foreach (RibbonPanel panel in tab.Panels)
            {
                foreach (RibbonItem item in panel.Source.Items)
                {
                    // Every item with this id is changed, not just the first; no match leaves the
                    // ribbon unchanged.
                    if (item.Id == id)
                    {
                        item.IsEnabled = enable;
                    }
                }
            }
        }

        private RibbonTab GetRibbonTab()
        {
            RibbonControl ribbon = ComponentManager.Ribbon;
            // Null when the host's ribbon has not been created yet or the tab is not on it, which
            // makes both callers do nothing.
            return ribbon == null ? null : ribbon.FindTab(RibbonResource.TabId);
        }
    }
}
