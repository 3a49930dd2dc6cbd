// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.CableTray, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : CableTrayConduitBase
    {
        public CableTray() { }
        /// <summary>Channel unless set: the stand-in keeps the shape on the tray.</summary>
        public CableTrayShape ShapeType { get; set; } = CableTrayShape.Channel;
        public CableTrayShape GetShapeType() => ShapeType;
        public static CableTray Create(Document document, ElementId cableTrayType, XYZ startPoint, XYZ endPoint, ElementId levelId) => Make<CableTray>(document, cableTrayType, startPoint, endPoint, levelId, BuiltInCategory.OST_CableTray);
    }
}
