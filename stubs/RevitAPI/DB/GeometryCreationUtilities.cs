// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.GeometryCreationUtilities, written from the add-ins' calls.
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
    /// Builds only a bounding box and a rough volume, not a true solid as Revit does: the extrusion
    /// volume uses one shoelace area over all loops' points together, and the revolve is treated as
    /// a cylinder sector at its farthest radius.
    /// </summary>
    public static class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            var pts = profileLoops.SelectMany(l => l).SelectMany(c => c.Tessellate()).ToList();
            var moved = pts.Select(p => p + extrusionDir.Normalize().Multiply(extrusionDist)).ToList();
            var all = pts.Concat(moved).ToList();
            var solid = new Solid { box = new BoundingBoxXYZ { Min = new XYZ(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z)), Max = new XYZ(all.Max(p => p.X), all.Max(p => p.Y), all.Max(p => p.Z)) } };
            solid.volume = Math.Abs(Area(pts, extrusionDir.Normalize())) * extrusionDist;
            return solid.WithBoxFaces();
        }
        /// <summary>
        /// SolidOptions are ignored here.
        /// </summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist, SolidOptions options) => CreateExtrusionGeometry(profileLoops, extrusionDir, extrusionDist);
        public static Solid CreateRevolvedGeometry(Frame coordinateFrame, IList<CurveLoop> profileLoops, double startAngle, double endAngle)
        {
            var pts = profileLoops.SelectMany(l => l).SelectMany(c => c.Tessellate()).ToList();
            var r = pts.Max(p => Math.Sqrt(Math.Pow((p - coordinateFrame.Origin).DotProduct(coordinateFrame.BasisX), 2) + Math.Pow((p - coordinateFrame.Origin).DotProduct(coordinateFrame.BasisY), 2)));
            var h = pts.Select(p => (p - coordinateFrame.Origin).DotProduct(coordinateFrame.BasisZ)).ToList();
            var o = coordinateFrame.Origin;
            return new Solid { box = new BoundingBoxXYZ { Min = new XYZ(o.X - r, o.Y - r, o.Z + h.Min()), Max = new XYZ(o.X + r, o.Y + r, o.Z + h.Max()) }, volume = Math.PI * r * r * (h.Max() - h.Min()) * (endAngle - startAngle) / (2 * Math.PI) };
        }
        public static Solid CreateRevolvedGeometry(Frame coordinateFrame, IList<CurveLoop> profileLoops, double startAngle, double endAngle, SolidOptions options) => CreateRevolvedGeometry(coordinateFrame, profileLoops, startAngle, endAngle);
        // area of a planar loop by the shoelace formula, on the plane normal to the direction
        private static double Area(IList<XYZ> pts, XYZ normal)
        {
            var sum = XYZ.Zero;
            for (int i = 0; i < pts.Count; i++) sum = sum + pts[i].CrossProduct(pts[(i + 1) % pts.Count]);
            return sum.DotProduct(normal) / 2;
        }
    }
}
