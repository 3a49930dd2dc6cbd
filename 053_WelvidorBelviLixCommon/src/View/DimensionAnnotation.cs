/*
 * Builds a Revit dimension between two points, in one of two forms chosen by the factory methods.
 * SegmentDimension draws two tick lines, one at each end, perpendicular to the segment.
 * AngularDimension draws a reference line along the view's right direction and a short mark along
 * the measured direction. After the document is regenerated, the references of the two new lines
 * feed a DimensionInstance. If no dimension results, the collected lines are deleted again.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Annotation;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using System;
using System.Linq;


namespace Welvidor.BelviLix.Common.View
{
	public class DimensionAnnotation : AnnotationBase
	{
		private Action<XYZ, XYZ> drawAction;

		/// <summary>
		/// The constructor is private, so an instance always comes from a factory, which sets
		/// drawAction.
		/// </summary>
		DimensionAnnotation(Autodesk.Revit.DB.View v) : base(v){ }

		public static DimensionAnnotation SegmentDimension(Autodesk.Revit.DB.View v, double endMarkLen = 2)
		{
			var an = new DimensionAnnotation(v);
			an.drawAction = (p1, p2) => an.DrawSegment(p1, p2, endMarkLen);
			return an;
		}

		public static DimensionAnnotation AngularDimension(Autodesk.Revit.DB.View v)
		{
			var an = new DimensionAnnotation(v);
			an.drawAction = (p1, p2) => an.DrawAngledSector(p1, p2);
			return an;
		}

		public DimensionInstance DimensionInstance { get; private set; }

		public override void Draw(XYZ p1, XYZ p2) { drawAction?.Invoke(p1, p2); }
		
		public override void Dispose()
		{
			DimensionInstance?.Remove();
		}

		void DrawSegment(XYZ st, XYZ end, double endMarkLen)
		{
			if (ComponentCreator == null)
				throw new InvalidOperationException("Component creator not set.");

			// Tick length is at least 1, so for example 0.5 becomes 1 while the default 2 is kept.
			endMarkLen = endMarkLen > 1 ? endMarkLen : 1;
			Transform t = Transform.Identity;
			t.BasisZ = View.ViewDirection;
			// If the view direction is parallel to the Y axis, the cross product with Y would be
			// zero, so X is crossed instead. This gives a frame whose Z is the view direction.
			t.BasisX = t.BasisZ.IsParallelTo(t.BasisY) ? t.BasisZ.CrossProduct(t.BasisX).Normalize() : t.BasisZ.CrossProduct(t.BasisY).Normalize();
			t.BasisY = t.BasisZ.CrossProduct(t.BasisX).Normalize();
			t.Origin = st;

			var endMappedToO = t.OfPoint(end);
			// The sign of the mapped end point's Y picks which way along the view direction the
			// cross product is taken. That decides which side of the segment the ticks go.
			var outDir = endMappedToO.Y >= 0 ? View.ViewDirection : View.ViewDirection.Negate();

			// Perpendicular to the segment within the view plane. Each tick starts 0.1 off the
			// segment and runs endMarkLen further, so with a length of 3 it covers 0.1 to 3.1.
			var dir = end.Subtract(st).Normalize().CrossProduct(outDir).Normalize();
			var p1 = st.Add(dir.Multiply(0.1));
			var p2 = p1.Add(dir.Multiply(endMarkLen));
			// line near st
			var l1 = ComponentCreator.CreateComponent(View, AnnotationComponentShape.Line, new AnnotationComponentPoints(p1, p2));

			var p3 = end.Add(dir.Multiply(0.1));
			var p4 = p3.Add(dir.Multiply(endMarkLen));
			// line near end
			var l2 = ComponentCreator.CreateComponent(View, AnnotationComponentShape.Line, new AnnotationComponentPoints(p3, p4));

			// ReSharper disable once PossibleNullReferenceException
			View.Document.Regenerate();
			// Regenerating first lets the new lines' geometry and references be read.
			var lref = new ReferenceArray();
			bool dimNoError = false;
			try
			{
				Line line1 = l1?.GetGeometry()?.OfType<Line>().FirstOrDefault();
				if (line1 != null) lref.Append(line1.Reference);
				Line line2 = l2?.GetGeometry()?.OfType<Line>().FirstOrDefault();
				if (line2 != null) lref.Append(line2.Reference);
				// A dimension is built only when both references were found. It is anchored at the
				// outer tick ends p2 and p4.
				if (lref.Cast<Reference>().Count() == 2)
				{
					DimensionInstance = new DimensionInstance(View.Document, p2, p4);
					dimNoError = DimensionInstance.CreateLinear(View, lref, DimensionStyleType.Linear, "LinearDimensionType_Segment", "LinearDimensionArrowType_Segment");
				}
			}
			finally
			{
				// This runs on failure and on exceptions alike. It deletes only the elements whose
				// references were collected, so with one reference found only that line is
				// removed.
				if (!dimNoError)
				{
					lref.Cast<Reference>().Where(r => r != null && !r.IsReadOnly && r.ElementId != ElementId.InvalidElementId).ToList().
						ForEach(r =>
						{
							if (View.Document.CanDeleteElement(r.ElementId))
								View.Document.Delete(r.ElementId);
						});
				}
			}
		}

		void DrawAngledSector(XYZ st, XYZ end)
		{
			if (ComponentCreator == null)
				throw new InvalidOperationException("Component creator not set.");

			var dir = end.Subtract(st).Normalize();
			var angle = View.RightDirection.AngleTo(dir);
			// A direction within 0.00001 radians of the view's right direction gives no angle to
			// show, so nothing is drawn.
			if (angle < 0.00001)
				return;
			var l = 10.0;
			var p1 = st;
			var p2 = p1.Add(View.RightDirection.Multiply(l));
			// line right of st
			var l1 = ComponentCreator.CreateComponent(View, AnnotationComponentShape.Line, new AnnotationComponentPoints(p1, p2));

			// p1 now marks the point 10 along the measured direction. The mark runs 0.125 each
			// side of it, for a total length of 0.25.
			p1 = st.Add(dir.Multiply(l));
			var ll = 0.25;
			var p3 = p1.Add(dir.Multiply(ll / 2));
			var p4 = p1.Add(dir.Negate().Multiply(ll / 2));
			// line near angled end
			var l2 = ComponentCreator.CreateComponent(View, AnnotationComponentShape.Line, new AnnotationComponentPoints(p3, p4));

			View.Document.Regenerate();
			var lref = new ReferenceArray();
			var dimNoError = false;
			try
			{
				Line line1 = l1?.GetGeometry()?.OfType<Line>().FirstOrDefault();
				if (line1 != null) lref.Append(line1.Reference);
				Line line2 = l2?.GetGeometry()?.OfType<Line>().FirstOrDefault();
				if (line2 != null) lref.Append(line2.Reference);

				var finalAngle = angle * 180 / Math.PI;
				// The angle becomes degrees and is negated when the mark lies below the baseline
				// end in Y. For example, π/4 gives 45, or -45 below.
				if (p1.Y < p2.Y)
					finalAngle *= -1.0;

				if (lref.Cast<Reference>().Count() == 2)
				{
					DimensionInstance = new DimensionInstance(View.Document, st, p2);
					dimNoError = DimensionInstance.CreateAngular(View, lref, finalAngle, "AngularDimensionType_General", "LinearDimensionArrowType_General");
				}
			}
			finally
			{
				// The same cleanup as for segments: the collected lines are removed when no
				// angular dimension was created.
				if (!dimNoError)
				{
					lref.Cast<Reference>().Where(r => r != null && !r.IsReadOnly && r.ElementId != ElementId.InvalidElementId).ToList().
						ForEach(r =>
						{
							if (View.Document.CanDeleteElement(r.ElementId))
								View.Document.Delete(r.ElementId);
						});
				}
			}
		}
	}
}
