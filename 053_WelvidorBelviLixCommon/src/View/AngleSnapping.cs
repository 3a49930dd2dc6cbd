using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;
using System;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Implementation of snapping to a line 
    /// </summary>
    public class AngleSnapping : ISnapping
    {
        /// <summary>
        /// Local frame whose X axis is ReferenceDir and whose Z axis is the normal; directions are
        /// measured in it so angles are relative to the reference.
        /// </summary>
        private readonly Transform cs;
        private static readonly XYZ BasisX = XYZ.BasisX;

        public AngleSnapping(XYZ basePoint, XYZ refDir, XYZ normal, double angleDeg, AngleMode mode = AngleMode.Absolute)
        {
            BasePoint = basePoint;
            Mode = mode;
            Normal = normal;
            ReferenceDir = refDir.Normalize();
            AngleDeg = angleDeg;
            cs = Transform.Identity;
            // Origin is zero so the frame only rotates directions; BasePoint is added back after
            // transforming.
            GeometryUtils.SetTransform(cs, new XYZ(0, 0, 0), ReferenceDir, normal);
        }

        /// <summary>
        /// Location of the base point
        /// </summary>
        public XYZ BasePoint { get; set; }

        /// <summary>
        /// Mode if used with absolute or relative angle
        /// </summary>
        public AngleMode Mode { get; set; }

        /// <summary>
        /// Reference direction used as a basis of snapping.
        /// </summary>
        public XYZ ReferenceDir { get; private set; }

        /// <summary>
        /// Normal used with the angle.
        /// </summary>
        public XYZ Normal { get; private set; }

        /// <summary>
        /// Angle to which snapping occurs
        /// </summary>
        public double AngleDeg { get; private set; }

        /// <summary>
        /// Angle for snapping in radians
        /// </summary>
        public double AngleRad => AngleDeg * Math.PI / 180;

        /// <summary>
        /// Snap the point to defined angle from the base point towards the reference dir about the normal vector.
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public XYZ Snap(XYZ pt)
        {
            // The picked point is first dropped onto the plane through BasePoint, so off-plane
            // height never affects the angle.
            var plane = Plane.CreateByNormalAndOrigin(Normal, BasePoint);
            var snapPt = plane.ProjectTo(pt);
            // Angles are rounded to 5 decimals so values near a quarter turn compare equal despite
            // floating noise.
            var angleRad = Math.Round(AngleRad, 5);

            var diff = snapPt.Subtract(BasePoint);
            var distance = diff.GetLength();
            diff = diff.Normalize();
            var dirInCs = diff.TransformTo(cs);
            // AngleTo gives an unsigned 0..π angle, so which side of the reference the point is on
            // is restored later from dirInCs.Y.
            var angleDiffRad = Math.Round(BasisX.AngleTo(dirInCs), 5);

            double newAngle = 0;
            if (Mode == AngleMode.Absolute)
            {
                newAngle = AngleRad;
                var quaterTurnRad = Math.Round(Math.PI / 2, 5);
                // For a fixed angle below 90°, points past a quarter turn snap to the angle plus
                // 90°, e.g. 30° becomes 120°.
                if (quaterTurnRad > angleRad && angleDiffRad > quaterTurnRad)
                {
                    newAngle += quaterTurnRad;
                }
            }
            else
            {
                // Relative mode rounds to the nearest multiple of the step, e.g. step 15° and 37°
                // gives mult 2.47, adding the step twice for 30°. A step of zero divides by zero
                // here.
                for (double mult = angleDiffRad / AngleRad; mult > 0.5; mult--)
                {
                    newAngle += AngleRad;
                }
            }
            // Points below the reference axis mirror both angles into the lower half so snapping
            // works on that side too.
            if (dirInCs.Y < 0)
            {
                newAngle = 2 * Math.PI - newAngle;
                angleDiffRad = 2 * Math.PI - angleDiffRad;
            }
            // Get the  closest possibility to the snap angle from +- 2 line ends.
            var posX = Math.Cos(newAngle);
            var posY = Math.Sin(newAngle);
            var posVector = new XYZ(posX, posY, 0);
            var lengthPosY = Math.Sin(angleDiffRad);
            var lengthPosX = Math.Cos(angleDiffRad);
            var posLine = Line.CreateUnbound(new XYZ(0, 0, 0), posVector);
            // Picks the axis-parallel line that meets the snapped ray nearer the picked direction;
            // when no intersection is found on the ray's side of the origin the unit direction is kept.
            if (Math.Abs(lengthPosY) < Math.Abs(posY))
            {
                // Can have two ends, in here y diff is closer than x diff
                var lineY = Line.CreateUnbound(new XYZ(0, lengthPosY, 0), BasisX);
                var posCandidate = GeometryUtils.GetIntersectionPoint(posLine, lineY);
                if (posCandidate != null && posCandidate.DotProduct(posVector) > 0)
                {
                    posVector = posCandidate;
                }
            }
            else
            {
                var lineX = Line.CreateUnbound(new XYZ(lengthPosX, 0, 0), XYZ.BasisY);
                var posCandidate = GeometryUtils.GetIntersectionPoint(posLine, lineX);
                if (posCandidate != null && posCandidate.DotProduct(posVector) > 0)
                {
                    posVector = posCandidate;
                }
            }
            var normalAngleError = Math.Abs(newAngle - angleDiffRad);
            // The length is the projection of the picked distance onto the snapped ray, so it
            // shrinks as the angle error grows.
            var posDist = Math.Cos(normalAngleError) * distance;
            posVector = posVector.Normalize().Multiply(posDist);
            var posInXy = posVector.TransformFrom(cs);
            // ToXy drops the base point height; the final plane projection puts the result back on
            // the snapping plane.
            var retXy = BasePoint.ToXy().Add(posInXy);
            return plane.ProjectTo(retXy);
        }
    }
}
