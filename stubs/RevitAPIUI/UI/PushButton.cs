// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.PushButton, written from the add-ins' calls.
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
    public class PushButton : RibbonButton
    {
        internal PushButton(ButtonData data) : base(data) { if (data is PushButtonData p) { ClassName = p.ClassName; AssemblyName = p.AssemblyName; AvailabilityClassName = p.AvailabilityClassName; } }
        public string ClassName { get; set; }
        public string AssemblyName { get; set; }
        public string AvailabilityClassName { get; set; }
    }
}
