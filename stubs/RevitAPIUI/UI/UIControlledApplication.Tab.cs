// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIControlledApplication, its panels on Revit's own tabs.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        /// <summary>Revit refuses a second panel of the same name on one of its own tabs.</summary>
        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            if (GetRibbonPanels(tab).Any(p => p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A panel with the name " + panelName + " already exists.", "panelName");
            return CreateRibbonPanel(TabName(tab), panelName);
        }
        public List<RibbonPanel> GetRibbonPanels(Tab tab) => GetRibbonPanels(TabName(tab));
        private static string TabName(Tab tab) => "Add-Ins";
    }
}
