// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.TextBox, written from the add-ins' calls.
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
    public class TextBox : RibbonItem
    {
        internal TextBox(RibbonItemData data) : base(data) { }
        public object Value { get; set; }
        public string PromptText { get; set; }
        public double Width { get; set; }
    }
}
