// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BooleanOperationsUtils, written from the add-ins' calls.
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
    public static class BooleanOperationsUtils
    {
        // Solids are kept as their bounding boxes: the operations work on those boxes.
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
        {
            var a = solid0.GetBoundingBox(); var b = solid1.GetBoundingBox();
            var r = new Solid();
            switch (booleanType)
            {
                case BooleanOperationsType.Union: r.box = new BoundingBoxXYZ { Min = Min(a.Min, b.Min), Max = Max(a.Max, b.Max) }; r.volume = solid0.Volume + solid1.Volume - Overlap(a, b); break;
                case BooleanOperationsType.Intersect:
                    var min = Max(a.Min, b.Min); var max = Min(a.Max, b.Max);
                    if (min.X < max.X && min.Y < max.Y && min.Z < max.Z) { r.box = new BoundingBoxXYZ { Min = min, Max = max }; r.volume = Overlap(a, b); }
                    break;
                // Difference keeps the first box unchanged and only lowers the volume, whereas
                // Revit cuts the geometry; for example, two 2×2×2 boxes overlapping in a 1×1×1
                // corner give volume 8 − 1 = 7 and the first box as it was.
                default: r.box = a; r.volume = Math.Max(0, solid0.Volume - Overlap(a, b)); break;
            }
            return r.WithBoxFaces();
        }
        public static void ExecuteBooleanOperationModifyingOriginalSolid(Solid originalSolid, Solid tool, BooleanOperationsType booleanType)
        {
            var r = ExecuteBooleanOperation(originalSolid, tool, booleanType);
            originalSolid.box = r.box; originalSolid.volume = r.volume; originalSolid.WithBoxFaces();
        }
        private static XYZ Min(XYZ a, XYZ b) => new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        private static XYZ Max(XYZ a, XYZ b) => new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        private static double Overlap(BoundingBoxXYZ a, BoundingBoxXYZ b)
        {
            var min = Max(a.Min, b.Min); var max = Min(a.Max, b.Max);
            return Math.Max(0, max.X - min.X) * Math.Max(0, max.Y - min.Y) * Math.Max(0, max.Z - min.Z);
        }
    }
}
