/*
 * Creates Revit model lines and arcs on sketch planes built so that each curve lies in its plane,
 * and supplies plane projection and tolerance helpers. For a line, the plane normal is taken
 * perpendicular to the segment and, where possible, leaning toward the active view direction. For
 * an arc, the normal comes from the chords to the middle point. Family documents create curves
 * through FamilyCreate, others through Create.
 */
using Autodesk.Revit.DB;
using Welvidor;
using System;

namespace Welvidor.BelviLix.Features.Common.RoutingTool {
	public class ModelCurveCreator {
		const double DoubleTolerance = 1e-9;

		public static double MinLineLength { get { return DoubleTolerance; } }
		public static double TolPointOnPlane { get { return DoubleTolerance; } }

		/// <param name="p">一点目</param>
		/// <param name="q">二点目</param>
		/// <returns>
		/// モデル線
		/// </returns>
		public static ModelLine CreateModelLine(Document doc, XYZ p, XYZ q) {
			// Segments shorter than the tolerance give null and create no sketch plane.
			if (p.DistanceTo(q) < MinLineLength) {
				return null;
			}

			XYZ d = q - p;
			XYZ vi_norm;
			XYZ vd = doc.ActiveView.ViewDirection;
			if (CRevGeomUtils.isParallel(vd, d, 1d)) {
				// Viewとジオメトリの方向が平行な場合 -> 平行じゃないベクトルでNorm作る
				double l = Math.Abs(d.X) + Math.Abs(d.Y);
				// Any horizontal component crosses with Z; a vertical segment such as d=(0,0,5)
				// has l=0, so it crosses with Y, giving normal (-1,0,0).
				XYZ vec_tmp = (l > TolPointOnPlane) ? XYZ.BasisZ : XYZ.BasisY; // 平行じゃないベクトル
				vi_norm = d.CrossProduct(vec_tmp).Normalize();
			}
			else {
				// Viewと垂直な平面にdを投影
				Plane plane_tmp = Plane.CreateByNormalAndOrigin(d, p);
				// Projecting a point ahead of p onto the plane perpendicular to d leaves an offset
				// perpendicular to d, so the line lies in the sketch plane.
				XYZ view_dir_head = (p + vd * 10); // 設定したViewの正面の任意の点
				view_dir_head = ProjectOnto(plane_tmp, view_dir_head);
				vi_norm = (view_dir_head - p).Normalize();
			}
			Plane plane = Plane.CreateByNormalAndOrigin(vi_norm, p);
			SketchPlane sketchPlane = SketchPlane.Create(doc, plane);

			Line line = Line.CreateBound(p, q);
			// ファミリ編集の場合
			ModelCurve mCurve = (doc.IsFamilyDocument) ?
				doc.FamilyCreate.NewModelCurve(line, sketchPlane) :
				doc.Create.NewModelCurve(line, sketchPlane);

			// Cast
			return mCurve as ModelLine;
		}

		/// <summary>
		/// ドキュメントに2点とその間の円弧を通る3点を渡して線をつくる
		/// </summary>
		/// <param name="end0"></param>
		/// <param name="end1"></param>
		/// <param name="pointOnArc"></param>
		public static ModelArc CreateModelArc(Document doc, XYZ end0, XYZ end1, XYZ pointOnArc) {
			Arc arc = Arc.Create(end0, end1, pointOnArc);
			XYZ end0ToPoint = end0 - pointOnArc;
			XYZ end1ToPoint = end1 - pointOnArc;
			// Perpendicular to both chords, so the plane through end0 holds all three points.
			XYZ norm = end1ToPoint.CrossProduct(end0ToPoint);
			var plane = Plane.CreateByNormalAndOrigin(norm, end0);
			var sketchPlane = SketchPlane.Create(doc, plane);
			ModelCurve mCurve = (doc.IsFamilyDocument) ?
				doc.FamilyCreate.NewModelCurve(arc, sketchPlane) :
				doc.Create.NewModelCurve(arc, sketchPlane);

			// Cast
			return mCurve as ModelArc;
		}

		/// <summary>
		/// 平面に点から垂線を伸ばして、足の場所に投影
		/// </summary>
		public static XYZ ProjectOnto(Plane plane, XYZ p) {
			var dist = SignedDistanceTo(plane, p);
			// Plane z=0 with normal Z and p=(1,2,3) gives distance 3 and result (1,2,0).
			var p2 = p - dist * plane.Normal;
			return p2;
		}

		public static double SignedDistanceTo(Plane plane, XYZ p) {
			var v = p - plane.Origin;
			return plane.Normal.DotProduct(v);
		}

		public static bool IsEqual(double a, double b) {
			return IsZero(b - a);
		}

		public static bool IsZero(double a) {
			// Strict comparison: a difference of exactly 1e-9 is not zero.
			return DoubleTolerance > Math.Abs(a);
		}
	}
}
