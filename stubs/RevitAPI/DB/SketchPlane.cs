// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SketchPlane, written from the add-ins' calls.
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
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public class SketchPlane : Element
    {
        internal SketchPlane() { }
        internal Plane plane;
        public Plane GetPlane() => plane;
        public static SketchPlane Create(Document document, Plane plane) => document.AddElement(new SketchPlane { plane = plane });
        public static SketchPlane Create(Document document, ElementId levelId) { var l = (Level)document.GetElement(levelId); return document.AddElement(new SketchPlane { plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, l.Elevation)), levelId = levelId }); }
    }
}
