using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.View;

namespace Welvidor.BelviLix.Common.View
{
    public class LineIntersectAnnotation : AnnotationBase
    {
        private readonly Line staticLine;

        private readonly LineAnnotation l1a;
        private readonly LineAnnotation l2a;
        private readonly CrosshairAnnotation cha;

        /// <summary>
        /// Shows where the input line through pos2 meets a fixed line: two dashed legs ending at
        /// the intersection, plus a crosshair on it.
        /// </summary>
        public LineIntersectAnnotation(Autodesk.Revit.DB.View v, Line l) : base(v)
        {
            PerpendicularIntersection = false;

            // compute 2D version of line
            if (l.IsBound)
            {
                // Both end points are projected, so a bound line stays bound and lies in the
                // sketch plane.
                var sp = ProjectOnSketchPlane(l.GetEndPoint(0));
                var ep = ProjectOnSketchPlane(l.GetEndPoint(1));
                staticLine = Line.CreateBound(sp, ep);
            }
            else
            {
                var o = ProjectOnSketchPlane(l.Origin);

                // direction is similar
                staticLine = Line.CreateUnbound(o, l.Direction);
            }

            // annotations
            l1a = new LineAnnotation(View, AnnotationComponentShape.LineDashed);
            l2a = new LineAnnotation(View, AnnotationComponentShape.LineDashed);
            cha = new CrosshairAnnotation(View);
        }

        /// <summary>
        /// Intersection should normally be on the old line, so that we check by moving the current point onto the line
        /// with the line's normal. This applies to cases where you want to draw a line with specific slope OUTSIDE the
        /// rectangle. Intersecting normal to the rectangle is used when the slope can intersect only from ONE inside corner
        /// (example, pipe slopes with INLINE minimum height).
        /// </summary>
        public bool PerpendicularIntersection { get; set; }

        public override void Draw(XYZ pos1, XYZ pos2)
        {
            // The creator has to be assigned first; it is handed down to the child annotations on
            // each draw.
            if (ComponentCreator == null)
            {
                throw new System.InvalidOperationException("Component creator not set.");
            }

            var v = View.ViewDirection;

            var d1 = staticLine.Direction;
            var d2 = pos2.Subtract(pos1).Normalize();

            if (PerpendicularIntersection)
            {
                // In perpendicular mode both directions are turned by crossing them with the view
                // direction.
                d1 = d1.CrossProduct(v).Normalize();
                d2 = d2.CrossProduct(v).Normalize();
            }

            // Parallel directions have no single intersection, so nothing is drawn.
            if (d1.IsParallelTo(d2))
            {
                return;
            }

            var l1 = Line.CreateUnbound(staticLine.Origin, d1);
            // The input line passes through pos2, the current point, not through pos1.
            var l2 = Line.CreateUnbound(pos2, d2);
            var ip = l1.GetIntersectionPoint(l2);

            // if no intersection, we have the perpendicular mode. the perpendicular case is necessary
            // when we have an abnormal case (very acute angle) where directional loop doesn't intersect.
            // so: try normal and do the normal-intersection if we have a solution, try perpendicular
            // as fallback.
            if (ip == null)
            {
                // perpendicular, if not already
                var normal = PerpendicularIntersection ? staticLine.Direction : staticLine.Direction.CrossProduct(v).Normalize();

                // plane where static line lies on
                var pl = PlaneExtension.Create(normal, staticLine.Origin);

                // line intersect with current input line
                ip = pl.Intersect(l2);
            }

            if (ip != null)
            {
                // flatten on sketch plane
                ip = ProjectOnSketchPlane(ip);

                // The children get the creator again at every draw, so a later change to
                // ComponentCreator reaches them.
                l1a.ComponentCreator = ComponentCreator;
                l2a.ComponentCreator = ComponentCreator;
                cha.ComponentCreator = ComponentCreator;

                // The first leg starts at the static line's origin and the second at the current
                // point; both end at the intersection.
                l1a.Draw(staticLine.Origin, ip);
                l2a.Draw(pos2, ip);
                cha.Draw(ip, null);
            }
        }

        /// <summary>
        /// Removes the two legs and the crosshair.
        /// </summary>
        public override void Dispose()
        {
            l1a?.Dispose();
            l2a?.Dispose();
            cha?.Dispose();
        }
    }
}
