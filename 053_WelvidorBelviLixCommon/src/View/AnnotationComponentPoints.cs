/*
 * Holds one, two or three points in the order given to its constructor, and exposes them through a
 * read-only count and indexer so that component creators can check the point count before reading
 * the points.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Encapsulates point used to creat an annotation component.
    /// </summary>
    public class AnnotationComponentPoints
    {
        /// <summary>
        /// Filled only by the constructors; no member adds or removes points later.
        /// </summary>
        private readonly List<XYZ> points = new List<XYZ>();

        public AnnotationComponentPoints(XYZ pt)
        {
            points.Add(pt);
        }

        public AnnotationComponentPoints(XYZ pt1, XYZ pt2)
        {
            points.Add(pt1);
            points.Add(pt2);
        }

        public AnnotationComponentPoints(XYZ pt1, XYZ pt2, XYZ pt3)
        {
            points.Add(pt1);
            points.Add(pt2);
            points.Add(pt3);
        }

        public int PointCount => points.Count;

        public XYZ this[int i] => points[i];
    }
}
