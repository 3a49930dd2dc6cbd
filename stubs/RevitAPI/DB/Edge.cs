// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Edge, written from the add-ins' calls.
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
    public class Edge : GeometryObject
    {
        internal Curve curve;
        internal Edge() { }
        public double ApproximateLength => curve?.Length ?? 0;
        public Curve AsCurve() => curve;
        public IList<XYZ> Tessellate() => curve?.Tessellate() ?? new List<XYZ>();
        internal Face[] facesOf = new Face[2];
        public Face GetFace(int index) => facesOf[index];
    }
}
