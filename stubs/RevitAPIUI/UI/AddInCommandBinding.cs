// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.AddInCommandBinding, written from the add-ins' calls.
using System;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// An add-in's hook on a Revit command: BeforeExecuted is raised when the command is posted.
    /// </summary>
    public class AddInCommandBinding
    {
        internal AddInCommandBinding(RevitCommandId commandId) { RevitCommandId = commandId; }
        public RevitCommandId RevitCommandId { get; }
        public event EventHandler<BeforeExecutedEventArgs> BeforeExecuted;
        internal void RaiseBeforeExecuted(object sender, BeforeExecutedEventArgs e) => BeforeExecuted?.Invoke(sender, e);
    }
}
