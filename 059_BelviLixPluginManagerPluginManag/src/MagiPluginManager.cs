/*
 * Adds a Plugin Manager button to a BelviLix panel on the Revit Add-Ins tab at startup, and opens
 * the plugin manager window either from that button or once automatically. The button's command
 * class lives in this same assembly and calls the shared static ShowDialog. ShowDialog builds a
 * RevitPluginLoader for the current application and hands it to the WPF window. The automatic
 * opening waits for the first Idling event, which checks the stored auto-start setting for this
 * Revit version and then detaches itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.PluginManager.PluginManagerWPF.Properties;
using BelviLix.PluginManager.PluginManagerWPF;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using BelviLix.PluginManager.PluginManagerWPF.Views;

namespace BelviLix.PluginManager.PluginManagerLoaderMcRevit
{
    public class MagiPluginManager : IExternalApplication
    {
        public static void ShowDialog(UIApplication app)
        {
            RevitPluginLoader loader = new RevitPluginLoader(app);
            UpdateItemsWPF updateItems = new UpdateItemsWPF(loader);
            WindowInteropHelper helper = new WindowInteropHelper(updateItems);
            // Giving the WPF window Revit's main window as its owner keeps it above Revit;
            // ShowDialog then blocks until the user closes it.
            helper.Owner = Process.GetCurrentProcess().MainWindowHandle;
            updateItems.ShowDialog();
        }

        public Result OnStartup(UIControlledApplication app)
        {
            RibbonPanel belvilixRibbonPanel = null;

            // CreateRibbonPanel throws ArgumentException when a panel with that name already
            // exists on the tab, so this falls back to reusing the existing panel of that name.
            try
            {
                belvilixRibbonPanel = app.CreateRibbonPanel(Tab.AddIns, "BelviLix Plugins");
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                List<RibbonPanel> panelsList = app.GetRibbonPanels(Tab.AddIns);

                foreach (RibbonPanel item in panelsList)
                {
                    // If several panels share the name, the last one in the list is used; if none
                    // matches, the panel stays null.
                    if (item.Name.Equals("BelviLix Plugins"))
                    {
                        belvilixRibbonPanel = item;
                    }
                }
            }

            string thisAssemblyPath = Assembly.GetExecutingAssembly().Location;

            // The last argument names the command class by its full name, so renaming or moving
            // RevitPluginManager breaks the button.
            PushButtonData pluginMgrPushButtonData = new PushButtonData(
                "PluginManager",
                "Plugin Manager",
                thisAssemblyPath,
                "BelviLix.PluginManager.PluginManagerLoaderMcRevit.RevitPluginManager");

            PushButton pluginMgrPushButton =
                belvilixRibbonPanel.AddItem(pluginMgrPushButtonData) as PushButton;

            pluginMgrPushButton.ToolTip = Resources.RevitToolTip;
            pluginMgrPushButton.LargeImage = EmbeddedImage.GetImageFromResource("PluginManager_32.png");
            pluginMgrPushButton.Image = EmbeddedImage.GetImageFromResource("PluginManager_16.png");
            // Revit not allowed ShowDialog in OnStartup 
            app.Idling += Idling;

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication app)
        {
            return Result.Succeeded;
        }

        private void Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            UIApplication app = sender as UIApplication;

            // The version key is the Revit version number with an r in front of it.
            if (Behaviour.AutoStart(SettingsStorage.Platform.Revit, "r" + app.Application.VersionNumber))
            {
                ShowDialog(app);
            }
            // Unsubscribing here makes the check run only on the first idle; because the dialog is
            // modal, this happens after the dialog closes.
            app.Idling -= Idling;
        }
    }
}
