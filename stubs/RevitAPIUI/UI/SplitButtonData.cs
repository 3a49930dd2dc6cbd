// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.SplitButtonData, written from the add-ins' calls.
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
    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Make(RibbonPanel panel) { StandInLog.Write("ribbon split button: " + panel.tab + " / " + panel.Name + " / " + (Text ?? Name)); return new SplitButton(this, panel); }
    }
}
