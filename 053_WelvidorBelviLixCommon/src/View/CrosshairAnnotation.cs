/*
 * Draws a crosshair marker at one point and deletes the elements it created when disposed. DrawAt
 * works in plan: PointInCircle places points around the position, and ToXYZ puts them back at the
 * position's Z. It builds four spokes and four arcs, passes each set as one list to
 * ComponentCreator.CreateComponents, and records each returned element's id in partIds. Dispose
 * walks partIds and deletes those ids.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.View
{
	public class CrosshairAnnotation : AnnotationBase
	{
		/// <summary>
		/// Ids of the created elements, kept so Dispose can delete exactly what DrawAt added to the
		/// document.
		/// </summary>
		private readonly List<ElementId> partIds = new List<ElementId>(); 
		public CrosshairAnnotation(Autodesk.Revit.DB.View v) : base(v){ }

		/// <summary>
		/// The marker only needs one location, so the second point is ignored.
		/// </summary>
		public override void Draw(XYZ p1, XYZ p2) { DrawAt(p1); }
		/// <summary>
		/// Ids the document reports as not deletable are skipped instead of passed to Delete.
		/// </summary>
		public override void Dispose() => partIds.ForEach(eid =>
		{
			if (View.Document.CanDeleteElement(eid))
				View.Document.Delete(eid);
		});

		void DrawAt(XYZ pos)
		{
			// ComponentCreator must be assigned before Draw; without it, none of the parts can be
			// created.
			if (ComponentCreator == null)
				throw new InvalidOperationException("Component creator not set.");

			double r = 1.0; // radius

			// The four spoke ends lie on a circle of radius 1 at 180, 0, 270 and 90 degrees, each
			// at the same Z as the centre.
			XYZ pN = pos.ToUV().PointInCircle(r, 180).ToXYZ(pos.Z), // left
				pE = pos.ToUV().PointInCircle(r, 0).ToXYZ(pos.Z), // right
				pS = pos.ToUV().PointInCircle(r, 270).ToXYZ(pos.Z), // down
				pW = pos.ToUV().PointInCircle(r, 90).ToXYZ(pos.Z); // up

			var cen = pos;
			
			var ptsCross = new List<AnnotationComponentPoints>();
			// ofs is a 0.1-long step from the outer point toward the centre. Subtracting it stops
			// each spoke 0.1 short of the centre, so with radius 1 a spoke is 0.9 long and the
			// centre stays open.
			XYZ ofs = cen.Subtract(pN).Normalize().Multiply(0.1);
			ptsCross.Add(new AnnotationComponentPoints(pN, cen.Subtract(ofs)));
			ofs = cen.Subtract(pE).Normalize().Multiply(0.1);
			ptsCross.Add(new AnnotationComponentPoints(pE, cen.Subtract(ofs)));
			ofs = cen.Subtract(pS).Normalize().Multiply(0.1);
			ptsCross.Add(new AnnotationComponentPoints(pS, cen.Subtract(ofs)));
			ofs = cen.Subtract(pW).Normalize().Multiply(0.1);
			ptsCross.Add(new AnnotationComponentPoints(pW, cen.Subtract(ofs)));
			var cl = ComponentCreator.CreateComponents(View, AnnotationComponentShape.Line, ptsCross);
			partIds.Add(cl.Id);

			// Each arc is given as start, end and middle point on a radius of 0.75. For example,
			// 10, 80 and 45 degrees span 70 degrees, leaving 20-degree gaps around the spoke
			// directions at 0, 90, 180 and 270.
			r = 0.75;
			var p1 = pos.ToUV().PointInCircle(r, 10).ToXYZ(pos.Z);
			var p2 = pos.ToUV().PointInCircle(r, 80).ToXYZ(pos.Z);
			var p3 = pos.ToUV().PointInCircle(r, 45).ToXYZ(pos.Z);
			var ptsNE = new AnnotationComponentPoints(p1, p2, p3);

			p1 = pos.ToUV().PointInCircle(r, 100).ToXYZ(pos.Z);
			p2 = pos.ToUV().PointInCircle(r, 170).ToXYZ(pos.Z);
			p3 = pos.ToUV().PointInCircle(r, 135).ToXYZ(pos.Z);
			var ptsNW = new AnnotationComponentPoints(p1, p2, p3);

			p1 = pos.ToUV().PointInCircle(r, 190).ToXYZ(pos.Z);
			p2 = pos.ToUV().PointInCircle(r, 260).ToXYZ(pos.Z);
			p3 = pos.ToUV().PointInCircle(r, 225).ToXYZ(pos.Z);
			var ptsSW = new AnnotationComponentPoints(p1, p2, p3);

			p1 = pos.ToUV().PointInCircle(r, 280).ToXYZ(pos.Z);
			p2 = pos.ToUV().PointInCircle(r, 350).ToXYZ(pos.Z);
			p3 = pos.ToUV().PointInCircle(r, 315).ToXYZ(pos.Z);
			var ptsSE = new AnnotationComponentPoints(p1, p2, p3);
			var ptsArc = new List<AnnotationComponentPoints>{ptsNE, ptsNW, ptsSW, ptsSE};

			var ca = ComponentCreator.CreateComponents(View, AnnotationComponentShape.Arc, ptsArc);
			partIds.Add(ca.Id);

			// Regenerate after both creations so the new elements are up to date in the document.
			View.Document.Regenerate();
		}
	}
}
