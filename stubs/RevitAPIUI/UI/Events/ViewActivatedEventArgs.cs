// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Events.ViewActivatedEventArgs, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : RevitAPIPostDocEventArgs
    {
        internal ViewActivatedEventArgs(Document document, View previous, View current) : base(document) { PreviousActiveView = previous; CurrentActiveView = current; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
}
