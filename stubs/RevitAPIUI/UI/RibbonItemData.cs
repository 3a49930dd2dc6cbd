// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonItemData, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        public System.Windows.Media.ImageSource ToolTipImage { get; set; }
        internal ContextualHelp help;
        public void SetContextualHelp(ContextualHelp contextualHelp) => help = contextualHelp;
        internal abstract RibbonItem Make(RibbonPanel panel);
    }
}
