using System.Diagnostics;
using System.IO;

namespace RenriRix.Config
{
    /// <summary>
    /// Trace output, switched on from the registry, optionally written to a file in the logs folder.
    /// </summary>
    public class DebugConfigManager
    {
        internal DebugConfigManager() { }

        public bool EnableTrace => ConfigManager.Registry.EnableTrace;

        internal void InitTraceAndDebug()
        {
            if (!EnableTrace || !ConfigManager.Registry.WriteTraceToFile) return;
            if (!ConfigManager.Path.TryEnsureDirectoryPath(ConfigManager.Path.LogsPath)) return;
            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(ConfigManager.Path.LogsPath, "trace.txt")));
            Trace.AutoFlush = true;
        }
    }
}
