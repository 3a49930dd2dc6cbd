using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// Geometry functions.
  /// </summary>
  public static class GeometryUtils
  {
    /// <summary>
    /// The point where the two lines meet, or null when they don't.
    /// </summary>
    public static XYZ GetIntersectionPoint(Line line1, Line line2)
    {
      if (line1.Intersect(line2, out IntersectionResultArray results) != SetComparisonResult.Overlap || results == null || results.Size == 0)
        return null;

      return results.get_Item(0).XYZPoint;
    }
  }
  /* *********************************************************************************** */
}
