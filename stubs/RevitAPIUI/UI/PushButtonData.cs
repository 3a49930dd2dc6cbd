// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.PushButtonData, written from the add-ins' calls.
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
    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem Make(RibbonPanel panel)
        {
            StandInLog.Write("ribbon button: " + panel.tab + " / " + panel.Name + " / " + (Text ?? Name).Replace("\n", " ").Replace("\r", "") + " -> " + ClassName);
            return new PushButton(this);
        }
    }
}
