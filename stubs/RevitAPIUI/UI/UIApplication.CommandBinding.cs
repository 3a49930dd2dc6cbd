// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIApplication's command bindings, written from the add-ins' calls.
using System.Collections.Generic;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        internal readonly Dictionary<string, AddInCommandBinding> bindings = new Dictionary<string, AddInCommandBinding>();

        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId commandId)
        {
            if (!bindings.TryGetValue(commandId.Name, out AddInCommandBinding binding))
                bindings[commandId.Name] = binding = new AddInCommandBinding(commandId);
            return binding;
        }

        /// <summary>
        /// A posted command runs the add-ins' BeforeExecuted hooks first.
        /// </summary>
        internal void RaiseBeforeExecuted(RevitCommandId commandId)
        {
            if (bindings.TryGetValue(commandId.Name, out AddInCommandBinding binding))
                binding.RaiseBeforeExecuted(this, new BeforeExecutedEventArgs(ActiveUIDocument?.Document, commandId));
        }
    }
}
