/*
 * Turns shape requests into DirectShape elements of the category given at construction. The single
 * and list entry points dispatch on the shape; each path checks the point count (two per line,
 * three per arc), packs the points into tuples and passes them to one DirectShapeBuilder call, so
 * a whole list of components becomes a single element. Dashed lines are first split into many
 * short solid segments.
 */
using System;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.View
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Component creator to Direct Shape sketch elements.
    /// </summary>
    public class AnnotationDirectShapeComponentCreator : IAnnotationComponentCreator
    {
        /// <summary>
        /// Category given to every DirectShape this creator builds.
        /// </summary>
        private readonly BuiltInCategory cat;

        public AnnotationDirectShapeComponentCreator(BuiltInCategory c)
        {
            cat = c;
        }

        public Element CreateComponent(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, AnnotationComponentPoints points)
        {
            switch (shape)
            {
                case AnnotationComponentShape.Line:
                    return CreateLine(v, points);
                case AnnotationComponentShape.LineDashed:
                    return CreateDashedLine(v, points);
                case AnnotationComponentShape.Arc:
                    return CreateArc(v, points);
                default:
                    // Shape values without a case here are rejected rather than ignored.
                    throw new ArgumentOutOfRangeException(nameof(shape), shape, null);
            }
        }

        /// <summary>
        /// All items of the list go into one DirectShape; an item with the wrong point count throws
        /// inside the loop, before the builder is called.
        /// </summary>
        public Element CreateComponents(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, List<AnnotationComponentPoints> points)
        {
            switch (shape)
            {
                case AnnotationComponentShape.Line:
                    return CreateLines(v, points);
                case AnnotationComponentShape.LineDashed:
                    return CreateDashedLines(v, points);
                case AnnotationComponentShape.Arc:
                    return CreateArcs(v, points);
                default:
                    throw new ArgumentOutOfRangeException(nameof(shape), shape, null);
            }
        }

        private DirectShape CreateLine(Autodesk.Revit.DB.View v, AnnotationComponentPoints points)
        {
            if (points.PointCount != 2)
            {
                throw new ArgumentException("Exactly two points required for the line", nameof(points));
            }
            // A single line is wrapped as a one-item list so that it shares the list-based builder
            // path.
            var pointsList = new List<Tuple<XYZ, XYZ>>() { Tuple.Create(points[0], points[1]) };
            return CreateLines(v, pointsList);
        }

        private DirectShape CreateLines(Autodesk.Revit.DB.View v, List<AnnotationComponentPoints> points)
        {
            var pointList = new List<Tuple<XYZ, XYZ>>(points.Count);
            points.ForEach(p =>
            {
                if (p.PointCount != 2)
                {
                    throw new ArgumentException("Exactly two points required for the line");
                }
                pointList.Add(Tuple.Create(p[0], p[1]));
            });
            return CreateLines(v, pointList);
        }

        private DirectShape CreateDashedLine(Autodesk.Revit.DB.View v, AnnotationComponentPoints points)
        {
            // The application's short curve tolerance is the minimum length the trailing dash must
            // exceed beyond the gap.
            var pointsList = CreateDashedLinePoints(v.Document.Application.ShortCurveTolerance, points);
            return CreateLines(v, pointsList);
        }

        private DirectShape CreateDashedLines(Autodesk.Revit.DB.View v, List<AnnotationComponentPoints> points)
        {
            var pointList = new List<Tuple<XYZ, XYZ>>(points.Count);
            points.ForEach(p =>
            {
                if (p.PointCount != 2)
                {
                    throw new ArgumentException("Exactly two points required for the line");
                }
                var dashPts = CreateDashedLinePoints(v.Document.Application.ShortCurveTolerance, p);
                pointList.AddRange(dashPts);
            });
            return CreateLines(v, pointList);
        }

        /// <summary>
        /// Splits one segment into dashes one unit long with 0.33 gaps, plus a final dash to the
        /// end point when enough length is left. Example, length 3.5: dashes 0–1 and 1.33–2.33,
        /// start moves to 2.66 with 0.84 left; that exceeds 0.33 plus tolerance, so the start moves
        /// on to 2.99 and the last dash runs 2.99–3.5.
        /// </summary>
        private List<Tuple<XYZ, XYZ>> CreateDashedLinePoints(double minLineLen, AnnotationComponentPoints points)
        {
            if (points.PointCount != 2)
            {
                throw new ArgumentException("Exactly two points required for the line", nameof(points));
            }
            double totalLen = points[0].DistanceTo(points[1]);
            var dir = points[1].Subtract(points[0]).Normalize();
            // dir stays the unit vector after this line, so each dash in the loop spans exactly
            // one unit.
            dir.Multiply(1);
            var startPt = points[0];
            var retPts = new List<Tuple<XYZ, XYZ>>();
            // Each pass uses 1.33 of the length: a one-unit dash and a 0.33 gap.
            while (totalLen > 1.33)
            {
                XYZ endPt = startPt.Add(dir);
                retPts.Add(Tuple.Create(startPt, endPt));
                startPt = endPt.Add(dir.Normalize().Multiply(0.33));
                totalLen -= 1.33;
            }
            // A line of 1.33 or less gets no dash in the loop and then no trailing dash either, so
            // an empty list is returned.
            if (totalLen > 0.33 + minLineLen && retPts.Any())
            {
                startPt = startPt.Add(dir.Normalize().Multiply(0.33));
                retPts.Add(Tuple.Create(startPt, points[1]));
            }
            return retPts;
        }

        /// <summary>
        /// The three points go to the builder in the order given.
        /// </summary>
        private DirectShape CreateArc(Autodesk.Revit.DB.View v, AnnotationComponentPoints points)
        {
            if (points.PointCount != 3)
            {
                throw new ArgumentException("Exactly three points required for the arc", nameof(points));
            }
            var pointsList = new List<Tuple<XYZ, XYZ, XYZ>>()
            {
                Tuple.Create(points[0], points[1], points[2])
            };
            return CreateArcs(v, pointsList);
        }

        private DirectShape CreateArcs(Autodesk.Revit.DB.View v, List<AnnotationComponentPoints> points)
        {
            var pointList = new List<Tuple<XYZ, XYZ, XYZ>>(points.Count);
            points.ForEach(p =>
            {
                if (p.PointCount != 3)
                {
                    throw new ArgumentException("Exactly three points required for the arc");
                }
                pointList.Add(Tuple.Create(p[0], p[1], p[2]));
            });
            return CreateArcs(v, pointList);
        }

        private DirectShape CreateArcs(Autodesk.Revit.DB.View v, List<Tuple<XYZ, XYZ, XYZ>> pointsList)
        {
            // The view only supplies the document here; the category comes from the constructor.
            return DirectShapeBuilder.CreateArcBased(v.Document, pointsList.ToArray(), cat);
        }

        private DirectShape CreateLines(Autodesk.Revit.DB.View v, List<Tuple<XYZ, XYZ>> pointsList)
        {
            return DirectShapeBuilder.CreateLineBased(v.Document, pointsList.ToArray(), cat);
        }
    }
}
