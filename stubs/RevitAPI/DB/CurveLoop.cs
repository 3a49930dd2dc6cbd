// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.CurveLoop, written from the add-ins' calls.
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
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();
        public static CurveLoop Create(IList<Curve> curves) { var loop = new CurveLoop(); foreach (var c in curves) loop.Append(c); return loop; }
        public static CurveLoop CreateViaCopy(CurveLoop original) => Create(original.curves.Select(c => c.Clone()).ToList());
        /// <summary>
        /// Any curve is accepted here, while Revit throws when the curve does not start where the
        /// loop's last curve ends.
        /// </summary>
        public void Append(Curve curve) => curves.Add(curve);
        public int NumberOfCurves() => curves.Count;
        public bool IsOpen() => curves.Count == 0 || !curves[0].GetEndPoint(0).IsAlmostEqualTo(curves[curves.Count - 1].GetEndPoint(1), 1e-6);
        public double GetExactLength() => curves.Sum(c => c.Length);
        public void Transform(Transform transform) { for (int i = 0; i < curves.Count; i++) curves[i] = curves[i].CreateTransformed(transform); }
        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => curves.GetEnumerator();
        public static CurveLoop CreateViaTransform(CurveLoop loop, Transform transform) { var l = CreateViaCopy(loop); l.Transform(transform); return l; }
    }
}
