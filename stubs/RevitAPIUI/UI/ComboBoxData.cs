// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.ComboBoxData, written from the add-ins' calls.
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
    public class ComboBoxData : RibbonItemData
    {
        public ComboBoxData(string name) : base(name) { }
        internal override RibbonItem Make(RibbonPanel panel) => new ComboBox(this);
    }
}
