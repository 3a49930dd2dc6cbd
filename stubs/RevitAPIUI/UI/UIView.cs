// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIView, written from the add-ins' calls.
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
    public class UIView : IDisposable
    {
        internal UIView(View view) { ViewId = view.Id; }
        public ElementId ViewId { get; }
        public IList<XYZ> GetZoomCorners() => new List<XYZ> { new XYZ(-100, -100, 0), new XYZ(100, 100, 0) };
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2) => StandInLog.Write("zoom to " + viewCorner1 + " - " + viewCorner2);
        public void ZoomToFit() => StandInLog.Write("zoom to fit");
        public Autodesk.Revit.DB.Rectangle GetWindowRectangle() => new Autodesk.Revit.DB.Rectangle(0, 0, 1280, 800);
        public void Close() { }
        public void Dispose() { }
    }
    /// <summary>Where the stand-in writes what a dialog or the ribbon was asked to show (the console, for the host runner).</summary>
}
