// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIControlledApplication, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        internal readonly List<string> tabs = new List<string>();
        internal readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        internal readonly UIApplication uiApplication;
        internal UIControlledApplication(UIApplication uiApplication)
        {
            this.uiApplication = uiApplication; ControlledApplication = new ControlledApplication(uiApplication.Application);
            // Revit's own Modify tab, retitled after each selection
            var ribbon = Autodesk.Windows.ComponentManager.Ribbon;
            if (ribbon.FindTab("Modify") == null) ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = "Modify", Name = "Modify", Title = "Modify" });
        }
        public ControlledApplication ControlledApplication { get; }
        /// <summary>
        /// No real main window exists here: the handle is always zero and IsLateAddinLoading is
        /// always false, however the add-in was loaded.
        /// </summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public bool IsLateAddinLoading => false;
        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A tab with the name " + tabName + " already exists.", "tabName");
            tabs.Add(tabName);
            Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
            StandInLog.Write("ribbon tab: " + tabName);
        }
        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != "Add-Ins" && !tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab " + tabName + " does not exist.", "tabName");
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            StandInLog.Write("ribbon panel: " + tabName + " / " + panelName);
            return panel;
        }
        public List<RibbonPanel> GetRibbonPanels() => panels.Where(p => p.tab == "Add-Ins").ToList();
        public List<RibbonPanel> GetRibbonPanels(string tabName) => panels.Where(p => p.tab == tabName).ToList();
        public event EventHandler<IdlingEventArgs> Idling { add => uiApplication.Idling += value; remove => uiApplication.Idling -= value; }
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => uiApplication.ViewActivated += value; remove => uiApplication.ViewActivated -= value; }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing { add => uiApplication.DialogBoxShowing += value; remove => uiApplication.DialogBoxShowing -= value; }
        public event EventHandler<ApplicationClosingEventArgs> ApplicationClosing { add => uiApplication.ApplicationClosing += value; remove => uiApplication.ApplicationClosing -= value; }
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            // What the provider sets in the data, such as the pane's content and initial state, is
            // thrown away and only the id and title are kept, whereas Revit builds the pane from
            // it.
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            uiApplication.panes[id.Guid] = new DockablePane(id, title);
            StandInLog.Write("dockable pane: " + title);
        }
    }
}
