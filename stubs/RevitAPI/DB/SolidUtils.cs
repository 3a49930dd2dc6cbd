// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SolidUtils, written from the add-ins' calls.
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
    public static class SolidUtils
    {
        public static Solid Clone(Solid solid) => new Solid { box = solid.box, volume = solid.volume };
        /// <summary>
        /// Only the two box corners are transformed, so a rotated solid becomes an axis-aligned box
        /// with no faces, not an exact transformed copy as in Revit.
        /// </summary>
        public static Solid CreateTransformed(Solid solid, Transform transform)
        {
            var b = solid.GetBoundingBox();
            var p = new[] { transform.OfPoint(b.Min), transform.OfPoint(b.Max) };
            return new Solid { volume = solid.volume, box = new BoundingBoxXYZ { Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)), Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)) } };
        }
    }
}
