using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// Intersections of lines.
  /// </summary>
  public static class LineExtensions
  {
    /// <summary>
    /// The intersection point of the two lines nearest to the point; null when they do not meet.
    /// </summary>
    public static XYZ NearestIntersection(this Line line, Line other, XYZ point)
    {
      XYZ nearest = null;
      if (line.Intersect(other, out IntersectionResultArray results) == SetComparisonResult.Overlap && results != null)
      {
        foreach (IntersectionResult result in results)
        {
          if (nearest == null || result.XYZPoint.DistanceTo(point) < nearest.DistanceTo(point))
          {
            nearest = result.XYZPoint;
          }
        }
      }
      return nearest;
    }
  }
}
