using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// A box (internal units) whose base is centred on an origin and which is extruded along a
    /// direction: the width lies along the x vector, the depth across it, the height along the
    /// direction. The rectangular and square operation areas are made from it.
    /// </summary>
    public class Box
    {
        public Box(double width, double depth, double height, XYZ origin, XYZ direction, XYZ xVector)
        {
            Width = width;
            Depth = depth;
            Height = height;
            Origin = origin;
            Direction = direction.Normalize();
            XVector = xVector.Normalize();
        }

        public double Width { get; }
        public double Depth { get; }
        public double Height { get; }
        public XYZ Origin { get; }
        public XYZ Direction { get; }
        public XYZ XVector { get; }

        /// <summary>The solid box.</summary>
        public Solid CreateSolid()
        {
            XYZ x = XVector * (Width / 2);
            XYZ y = Direction.CrossProduct(XVector).Normalize() * (Depth / 2);
            XYZ p0 = Origin - x - y, p1 = Origin + x - y, p2 = Origin + x + y, p3 = Origin - x + y;
            var loop = CurveLoop.Create(new List<Curve>
            {
                Line.CreateBound(p0, p1),
                Line.CreateBound(p1, p2),
                Line.CreateBound(p2, p3),
                Line.CreateBound(p3, p0)
            });
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, Direction, Height);
        }
    }
}
