// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonItem, written from the add-ins' calls.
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
    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData data)
        {
            help = data.help; Name = data.Name; ItemText = data.Text; ToolTip = data.ToolTip; LongDescription = data.LongDescription;
            adw = this is SplitButton ? new Autodesk.Windows.RibbonSplitButton() : this is PulldownButton ? new Autodesk.Windows.RibbonListButton() : new Autodesk.Windows.RibbonButton();
            adw.Id = data.Name; adw.Name = data.Name; adw.Text = data.Text;
        }
        /// <summary>The host ribbon's own item behind this one (add-ins reach it by reflection).</summary>
        internal readonly Autodesk.Windows.RibbonItem adw;
        private Autodesk.Windows.RibbonItem getRibbonItem() => adw;
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal object toolTipImage; // WPF types stay out of the field layout, so the ribbon loads where WPF is missing
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)toolTipImage; set => toolTipImage = value; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public RibbonItemType ItemType => this is PushButton && !(this is PulldownButton) ? RibbonItemType.PushButton : this is SplitButton ? RibbonItemType.SplitButton : this is PulldownButton ? RibbonItemType.PulldownButton : RibbonItemType.TextBox;
        internal ContextualHelp help;
        public void SetContextualHelp(ContextualHelp contextualHelp) => help = contextualHelp;
        public ContextualHelp GetContextualHelp() => help;
    }
}
