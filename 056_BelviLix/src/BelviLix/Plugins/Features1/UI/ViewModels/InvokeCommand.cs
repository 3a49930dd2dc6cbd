using Autodesk.Revit.UI;
using Autodesk.Windows;
using RibbonButton = Autodesk.Windows.RibbonButton;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Starts host and add-in commands from a tool window.
    /// </summary>
    public static class InvokeCommand
    {
        /// <summary>
        /// Posts each add-in command, looked up as "&lt;add-in&gt;.&lt;command&gt;"; the host runs it once the current
        /// command has returned. Commands the host does not know are skipped.
        /// </summary>
        public static void Invoke(UIApplication app, List<string> addinNames, List<string> commandNames)
        {
            foreach (string addinName in addinNames)
            {
                foreach (string commandName in commandNames)
                {
                    RevitCommandId commandId = RevitCommandId.LookupCommandId(addinName + "." + commandName);
                    if (commandId != null && app.CanPostCommand(commandId))
                    {
                        app.PostCommand(commandId);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the host's ribbon button of that command id now, as a click on it would; false when the ribbon holds
        /// no such enabled button.
        /// </summary>
        public static bool Invoke(string commandId)
        {
            RibbonButton button = ComponentManager.Ribbon.Tabs
                .SelectMany(tab => tab.Panels)
                .SelectMany(panel => panel.Source.Items)
                .OfType<RibbonButton>()
                .FirstOrDefault(item => item.Id == commandId);
            if (button?.CommandHandler == null || !button.IsEnabled || !button.CommandHandler.CanExecute(button))
            {
                return false;
            }
            button.CommandHandler.Execute(button);
            return true;
        }
    }
}
