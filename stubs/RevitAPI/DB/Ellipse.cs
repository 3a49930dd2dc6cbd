// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Ellipse, written from the add-ins' calls.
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
    public class Ellipse : Curve
    {
        internal XYZ center, xDir, yDir; internal double rx, ry;
        public XYZ Center => center;
        public double RadiusX => rx;
        public double RadiusY => ry;
        public XYZ XDirection => xDir;
        public XYZ YDirection => yDir;
        /// <summary>
        /// The axes are only normalized here, never checked; Revit throws when they are not
        /// perpendicular or a radius is not positive.
        /// </summary>
        public static Curve CreateCurve(XYZ center, double xRadius, double yRadius, XYZ xAxis, XYZ yAxis, double startParameter, double endParameter)
            => new Ellipse { center = center, rx = xRadius, ry = yRadius, xDir = xAxis.Normalize(), yDir = yAxis.Normalize(), start = startParameter, end = endParameter };
        public override XYZ Evaluate(double parameter, bool normalized) { var t = normalized ? ComputeRawParameter(parameter) : parameter; return center + xDir.Multiply(rx * Math.Cos(t)) + yDir.Multiply(ry * Math.Sin(t)); }
        internal override Curve Copy() => new Ellipse { center = center, rx = rx, ry = ry, xDir = xDir, yDir = yDir, start = start, end = end, bound = bound };
        internal override Curve Transformed(Transform t) => new Ellipse { center = t.OfPoint(center), rx = rx * t.Scale, ry = ry * t.Scale, xDir = t.OfVector(xDir).Normalize(), yDir = t.OfVector(yDir).Normalize(), start = start, end = end, bound = bound };
    }
}
