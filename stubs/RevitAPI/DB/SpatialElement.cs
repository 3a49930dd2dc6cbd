// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SpatialElement, written from the add-ins' calls.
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
    public class SpatialElement : Element
    {
        internal SpatialElement() { }
        public double Area => get_Parameter(BuiltInParameter.ROOM_AREA)?.AsDouble() ?? 0;
        // a number the model file gives as digits is kept as a number
        public string Number { get => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsValueString() ?? ""; set => EnsureParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String).Set(value); }
        internal override Parameter OwnParameter(BuiltInParameter parameterId)
            => parameterId == BuiltInParameter.ROOM_NAME ? AddParameter("Name", parameterId, StorageType.String, Name) : null;
        public Level Level => Document?.GetElement(levelId) as Level;
        internal readonly List<IList<BoundarySegment>> boundary = new List<IList<BoundarySegment>>();
        public double Perimeter => boundary.SelectMany(l => l).Sum(s => s.GetCurve().Length);
        /// <summary>
        /// The options are ignored here; in Revit their boundary location, such as finish or
        /// center, changes the segments returned.
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => boundary.Select(l => (IList<BoundarySegment>)l.ToList()).ToList();
        public override BoundingBoxXYZ get_BoundingBox(View view)
        {
            var pts = boundary.SelectMany(l => l).SelectMany(s => s.GetCurve().Tessellate()).ToList();
            if (pts.Count == 0) return base.get_BoundingBox(view);
            var h = get_Parameter(BuiltInParameter.ROOM_HEIGHT)?.AsDouble() ?? 0;
            return new BoundingBoxXYZ { Min = new XYZ(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)), Max = new XYZ(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z) + h) };
        }
    }
}
