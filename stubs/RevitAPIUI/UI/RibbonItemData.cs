// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonItemData, written from the add-ins' calls.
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
    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal object toolTipImage; // WPF types stay out of the field layout, so the ribbon loads where WPF is missing
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)toolTipImage; set => toolTipImage = value; }
        internal ContextualHelp help;
        public void SetContextualHelp(ContextualHelp contextualHelp) => help = contextualHelp;
        public ContextualHelp GetContextualHelp() => help;
        internal abstract RibbonItem Make(RibbonPanel panel);
    }
}
