// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Arc, written from the add-ins' calls.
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
    public class Arc : Curve
    {
        internal XYZ center, xDir, yDir;
        internal double radius;
        public XYZ Center => center;
        public double Radius => radius;
        public XYZ XDirection => xDir;
        public XYZ YDirection => yDir;
        public XYZ Normal => xDir.CrossProduct(yDir).Normalize();
        /// <summary>
        /// The axes are only normalized; Revit also rejects axes that are not orthogonal and a
        /// start angle that is not below the end angle.
        /// </summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
            => new Arc { center = center, radius = radius, xDir = xAxis.Normalize(), yDir = yAxis.Normalize(), start = startAngle, end = endAngle };
        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) => Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            // circumcentre of the three points
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc;
            var n = a.CrossProduct(b);
            // With collinear points n is zero, so this division gives infinite or NaN coordinates,
            // whereas Revit throws for such points.
            var c = pointOnArc + (b.Multiply(a.DotProduct(a)) - a.Multiply(b.DotProduct(b))).CrossProduct(n).Divide(2 * n.DotProduct(n));
            var r = c.DistanceTo(end0);
            var x = (end0 - c).Normalize();
            var nn = n.Normalize().Negate();
            var y = nn.CrossProduct(x).Normalize();
            var arc = new Arc { center = c, radius = r, xDir = x, yDir = y, start = 0 };
            double Ang(XYZ p) { var v = p - c; var t = Math.Atan2(v.DotProduct(y), v.DotProduct(x)); return t < 0 ? t + 2 * Math.PI : t; }
            double angEnd = Ang(end1), angMid = Ang(pointOnArc);
            if (angMid > angEnd) { arc.yDir = y.Negate(); angEnd = 2 * Math.PI - angEnd; }
            arc.end = angEnd;
            return arc;
        }
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            var t = normalized ? ComputeRawParameter(parameter) : parameter;
            return center + xDir.Multiply(radius * Math.Cos(t)) + yDir.Multiply(radius * Math.Sin(t));
        }
        public override double Length => radius * (end - start);
        internal override Curve Copy() => new Arc { center = center, radius = radius, xDir = xDir, yDir = yDir, start = start, end = end, bound = bound };
        internal override Curve Transformed(Transform t) => new Arc { center = t.OfPoint(center), radius = radius * t.Scale, xDir = t.OfVector(xDir).Normalize(), yDir = t.OfVector(yDir).Normalize(), start = start, end = end, bound = bound };
        internal Arc Reversed() => Create(GetEndPoint(1), GetEndPoint(0), Evaluate(0.5, true));
    }
}
