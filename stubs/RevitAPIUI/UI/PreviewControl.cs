// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.PreviewControl, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class PreviewControl : System.Windows.Controls.Grid, IDisposable
    {
        public PreviewControl(Document document, ElementId viewId) { Document = document; ViewId = viewId; }
        public Document Document { get; }
        public ElementId ViewId { get; }
        public UIView UIView => new UIView((View)Document.GetElement(ViewId));
        public void Dispose() { }
    }
}
