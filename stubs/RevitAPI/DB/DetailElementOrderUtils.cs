// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DetailElementOrderUtils, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public static class DetailElementOrderUtils
    {
        public static void BringToFront(Document document, View view, ElementId detailElementId) => Order(view, detailElementId, true);
        public static void SendToBack(Document document, View view, ElementId detailElementId) => Order(view, detailElementId, false);
        private static void Order(View view, ElementId id, bool front) { view.drawOrder.Remove(id); if (front) view.drawOrder.Add(id); else view.drawOrder.Insert(0, id); }
    }
}
