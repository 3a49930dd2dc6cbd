// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonItem, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { Name = data.Name; ItemText = data.Text; ToolTip = data.ToolTip; LongDescription = data.LongDescription; }
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public System.Windows.Media.ImageSource ToolTipImage { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public RibbonItemType ItemType => this is PushButton && !(this is PulldownButton) ? RibbonItemType.PushButton : this is SplitButton ? RibbonItemType.SplitButton : this is PulldownButton ? RibbonItemType.PulldownButton : RibbonItemType.TextBox;
        public void SetContextualHelp(ContextualHelp contextualHelp) { }
    }
}
