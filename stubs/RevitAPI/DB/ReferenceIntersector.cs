// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ReferenceIntersector, written from the add-ins' calls.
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
    /// TargetType, FindReferencesInRevitLinks and the view's visibility never affect the hits.
    /// Revit returns faces, edges or elements according to the target type and only counts elements
    /// visible in the 3D view.
    /// </summary>
    public class ReferenceIntersector : APIObject
    {
        private readonly ElementFilter filter; private readonly View3D view;
        public ReferenceIntersector(View3D view3d) : this(null, FindReferenceTarget.Element, view3d) { }
        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view3d) { this.filter = filter; TargetType = targetType; view = view3d; }
        public FindReferenceTarget TargetType { get; set; }
        public bool FindReferencesInRevitLinks { get; set; }
        /// <summary>The elements whose bounding boxes the ray crosses, nearest first.</summary>
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var d = direction.Normalize();
            var hits = new List<ReferenceWithContext>();
            foreach (var e in view.Document.elements.Values)
            {
                if (filter != null && !filter.PassesElement(e)) continue;
                var b = e.get_BoundingBox(null);
                if (b == null) continue;
                double tmin = 0, tmax = double.MaxValue; bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    double o = origin[i], dd = d[i], lo = b.Min[i], hi = b.Max[i];
                    if (Math.Abs(dd) < 1e-12) { if (o < lo || o > hi) miss = true; continue; }
                    double t1 = (lo - o) / dd, t2 = (hi - o) / dd;
                    tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                    if (tmin > tmax) miss = true;
                }
                if (!miss) hits.Add(new ReferenceWithContext(new Reference(e) { GlobalPoint = origin + d.Multiply(tmin) }, tmin));
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }
        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();
    }
}
