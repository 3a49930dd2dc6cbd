// BelviLix element and calculation layer (Welvidor.BelviLix): where a line meets a face, for the routing tool's picks.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevGeomUtils
    {
        /// <summary>Of the points where the line crosses the face, the one nearest to the given point; null when it does not cross it.</summary>
        public static XYZ intersectLineWithFaceNearest(Line line, Face face, XYZ nearTo)
        {
            if (face.Intersect(line, out IntersectionResultArray results) != SetComparisonResult.Overlap || results == null)
                return null;
            XYZ nearest = null;
            foreach (IntersectionResult result in results)
            {
                if (nearest == null || result.XYZPoint.DistanceTo(nearTo) < nearest.DistanceTo(nearTo))
                    nearest = result.XYZPoint;
            }
            return nearest;
        }
    }
}
