// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.PlanarFace, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class PlanarFace : Face
    {
        internal PlanarFace() { }
        public XYZ FaceNormal => xDir.CrossProduct(yDir).Normalize();
        public XYZ Origin => origin;
        public XYZ XVector => xDir;
        public XYZ YVector => yDir;
        public override XYZ ComputeNormal(UV point) => FaceNormal;
    }
}
