// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plane, written from the add-ins' calls.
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
    /// <summary>
    /// CreateByThreePoints has no check for collinear points, so those give a zero normal here,
    /// while Revit throws an ArgumentException for them.
    /// </summary>
    public class Plane : Surface
    {
        internal Plane(XYZ normal, XYZ origin, XYZ xVec)
        {
            Normal = normal.Normalize(); Origin = origin;
            XVec = (xVec ?? (Math.Abs(Normal.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(Normal) : XYZ.BasisX)).Normalize();
            YVec = Normal.CrossProduct(XVec).Normalize();
        }
        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin, null);
        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) => new Plane(basisX.CrossProduct(basisY), origin, basisX);
        public static Plane CreateByThreePoints(XYZ point1, XYZ point2, XYZ point3) => new Plane((point2 - point1).CrossProduct(point3 - point1), point1, point2 - point1);
        public void Project(XYZ point, out UV uv, out double distance)
        {
            var d = point - Origin;
            uv = new UV(d.DotProduct(XVec), d.DotProduct(YVec));
            distance = Math.Abs(d.DotProduct(Normal));
        }
        public XYZ Project(XYZ point) { var d = point - Origin; return point - Normal.Multiply(d.DotProduct(Normal)); }
    }
}
