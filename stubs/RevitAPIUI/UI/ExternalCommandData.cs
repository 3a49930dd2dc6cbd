// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.ExternalCommandData, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; set; }
        public View View => Application.ActiveUIDocument?.Document.ActiveView;
        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
    }
}
