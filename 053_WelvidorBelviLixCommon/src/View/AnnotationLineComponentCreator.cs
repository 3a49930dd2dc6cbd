/*
 * Creates Revit detail curves for annotation shapes in a given view. CreateComponent routes both
 * line shapes to CreateLine. CreateLine builds a bound line between exactly two points and passes
 * it to CurveUtils.CreateNewDetailCurve with a LineStyle built from LineStyleName and Color. The
 * dashed or solid pattern comes from the requested shape.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.View
{
	using Element = Autodesk.Revit.DB.Element;

	public class AnnotationLineComponentCreator : IAnnotationComponentCreator
	{
		public AnnotationLineComponentCreator()
		{
			LineStyleName = "Magi_LineStyle1";
                  Color = new Color(255, 0, 0);
			LinePattern = CommonLinePatterns.Solid;
			Weight = 1;
		}
		public Color Color { get; set; }
		public int Weight { get; set; }
		public string LineStyleName { get; set; }
		public CommonLinePatterns LinePattern { get; set; }
		public Element CreateComponent(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, AnnotationComponentPoints points)
		{
			switch (shape)
			{
				// Both line shapes share one path; the dashed-or-solid choice is made later,
				// inside CreateLine.
				case AnnotationComponentShape.Line:
				case AnnotationComponentShape.LineDashed:
					return CreateLine(v, shape, points);
				case AnnotationComponentShape.Arc: throw new ArgumentException("Arc shape not supported currently", nameof(shape));
				default: throw new ArgumentOutOfRangeException(nameof(shape), shape, null);
			}
		}

		public Element CreateComponents(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, List<AnnotationComponentPoints> points)
		{
			throw new NotSupportedException();
		}

		DetailCurve CreateLine(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, AnnotationComponentPoints points)
		{
			// A line needs exactly two points, so a three-point set (for example one built for an
			// arc) is rejected here rather than cut down to its first two points.
			if (points.PointCount != 2)
				throw new ArgumentException("Exactly two points required for the line", nameof(points));

			// The pattern follows the requested shape: LineDashed gives Dashed and every other
			// shape gives Solid.
			var lPattern = shape == AnnotationComponentShape.LineDashed ? CommonLinePatterns.Dashed : CommonLinePatterns.Solid;
			var style = new LineStyle(LineStyleName, Color, 1, lPattern, GraphicsStyleType.Projection);
			Line line = Line.CreateBound(points[0], points[1]);
			DetailCurve l = CurveUtils.CreateNewDetailCurve(v, line, style, true);
			return l;
		}
	}
}
