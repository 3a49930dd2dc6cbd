// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Face, written from the add-ins' calls.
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
    public abstract class Face : GeometryObject
    {
        public double Area { get; internal set; }
        public Reference Reference { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        public abstract XYZ ComputeNormal(UV point);
        public XYZ Evaluate(UV params_) => origin + xDir.Multiply(params_.U) + yDir.Multiply(params_.V);
        internal XYZ origin = XYZ.Zero, xDir = XYZ.BasisX, yDir = XYZ.BasisY;
        public IntersectionResult Project(XYZ point) { var d = point - origin; var n = ComputeNormal(UV.Zero); return new IntersectionResult { XYZPoint = point - n.Multiply(d.DotProduct(n)), UVPoint = new UV(d.DotProduct(xDir), d.DotProduct(yDir)), Distance = Math.Abs(d.DotProduct(n)) }; }
        public EdgeArrayArray EdgeLoops => new EdgeArrayArray();
        public IList<CurveLoop> GetEdgesAsCurveLoops() => new List<CurveLoop>();
        public Mesh Triangulate() => new Mesh();
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, Math.Sqrt(Area), Math.Sqrt(Area));
    }
}
