// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Outline, written from the add-ins' calls.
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
    public class Outline : APIObject
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public Outline(Outline outline) : this(outline.MinimumPoint, outline.MaximumPoint) { }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;
        public bool Contains(XYZ point, double tolerance) => point.X >= MinimumPoint.X - tolerance && point.Y >= MinimumPoint.Y - tolerance && point.Z >= MinimumPoint.Z - tolerance && point.X <= MaximumPoint.X + tolerance && point.Y <= MaximumPoint.Y + tolerance && point.Z <= MaximumPoint.Z + tolerance;
        public bool Intersects(Outline outline, double tolerance) => !(outline.MinimumPoint.X > MaximumPoint.X + tolerance || outline.MaximumPoint.X < MinimumPoint.X - tolerance || outline.MinimumPoint.Y > MaximumPoint.Y + tolerance || outline.MaximumPoint.Y < MinimumPoint.Y - tolerance || outline.MinimumPoint.Z > MaximumPoint.Z + tolerance || outline.MaximumPoint.Z < MinimumPoint.Z - tolerance);
        public void AddPoint(XYZ point)
        {
            MinimumPoint = new XYZ(Math.Min(MinimumPoint.X, point.X), Math.Min(MinimumPoint.Y, point.Y), Math.Min(MinimumPoint.Z, point.Z));
            MaximumPoint = new XYZ(Math.Max(MaximumPoint.X, point.X), Math.Max(MaximumPoint.Y, point.Y), Math.Max(MaximumPoint.Z, point.Z));
        }
        public bool ContainsOtherOutline(Outline outline, double tolerance) => Contains(outline.MinimumPoint, tolerance) && Contains(outline.MaximumPoint, tolerance);
    }
}
