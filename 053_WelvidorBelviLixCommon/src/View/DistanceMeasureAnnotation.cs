/*
 * Combines a segment dimension, with ticks of length 3, and an optional angular dimension for one
 * pair of points. Draw hands its own ComponentCreator to each part before drawing it, so only this
 * object needs a creator set. Dispose removes both parts.
 */
using Autodesk.Revit.DB;
using System;

namespace Welvidor.BelviLix.Common.View
{
	public class DistanceMeasureAnnotation : AnnotationBase
	{
		private readonly DimensionAnnotation segAnnotation;
		private readonly DimensionAnnotation angAnnotation;
		public DistanceMeasureAnnotation(Autodesk.Revit.DB.View v, bool showAngular = true) : base(v)
		{
			segAnnotation = DimensionAnnotation.SegmentDimension(v, 3.0);
			if (showAngular)
				angAnnotation = DimensionAnnotation.AngularDimension(v);
		}

		public override void Draw(XYZ p1, XYZ p2)
		{
			if (ComponentCreator == null)
				throw new InvalidOperationException("Component creator not set.");

			if (segAnnotation != null)
			{
				segAnnotation.ComponentCreator = ComponentCreator;
				segAnnotation.Draw(p1, p2);
			}

			if (angAnnotation != null)
			{
				angAnnotation.ComponentCreator = ComponentCreator;
				angAnnotation.Draw(p1, p2);
			}
		}

		// ReSharper disable once UnusedMember.Global
		public void RemoveAngularAnnotation() => angAnnotation?.Dispose();

		public override void Dispose()
		{
			segAnnotation?.Dispose();
			angAnnotation?.Dispose();
		}
	}
}
