// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.SplitButton, written from the add-ins' calls.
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
    public class SplitButton : PulldownButton
    {
        internal SplitButton(ButtonData data, RibbonPanel panel) : base(data, panel) { }
        public bool IsSynchronizedWithCurrentItem { get; set; } = true;
        public PushButton CurrentButton
        {
            get => buttons.FirstOrDefault(b => b.adw == ((Autodesk.Windows.RibbonListButton)adw).Current);
            set => ((Autodesk.Windows.RibbonListButton)adw).Current = value.adw;
        }
    }
}
