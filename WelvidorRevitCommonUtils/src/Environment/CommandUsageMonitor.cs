using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Welvidor.RevitCommonUtils.Environment
{
    /// <summary>
    /// Tells when one of the watched Revit commands is about to run (through a command binding of
    /// the add-in on each of them).
    /// </summary>
    public class CommandUsageMonitor
    {
        private readonly UIApplication application;
        private readonly Dictionary<string, AddInCommandBinding> bindings = new Dictionary<string, AddInCommandBinding>();

        private CommandUsageMonitor(UIApplication application)
        {
            this.application = application;
        }

        public static CommandUsageMonitor Instance { get; private set; }

        public event EventHandler<CommandUsageArgs> CommandUsageDetected;

        /// <summary>
        /// Starts the monitor of this Revit session; a second call keeps the first monitor.
        /// </summary>
        public static void Init(UIApplication application)
        {
            if (Instance == null)
                Instance = new CommandUsageMonitor(application);
        }

        /// <summary>
        /// Watches the command; false where Revit lets no add-in bind it.
        /// </summary>
        public bool MonitorCommandUsage(RevitCommandId commandId)
        {
            if (commandId == null)
                return false;
            if (bindings.ContainsKey(commandId.Name))
                return true;
            if (!commandId.CanHaveBinding || commandId.HasBinding)
                return false;
            AddInCommandBinding binding = application.CreateAddInCommandBinding(commandId);
            binding.BeforeExecuted += OnBeforeExecuted;
            bindings.Add(commandId.Name, binding);
            return true;
        }

        private void OnBeforeExecuted(object sender, BeforeExecutedEventArgs e)
        {
            CommandUsageDetected?.Invoke(this, new CommandUsageArgs(e.ActiveDocument, e.CommandId));
        }
    }
}
