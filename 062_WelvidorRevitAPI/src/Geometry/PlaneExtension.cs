using System;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// Plane functions.
  /// </summary>
  public static class PlaneExtension
  {
    /// <summary>
    /// The plane through the origin, normal to the direction.
    /// </summary>
    public static Plane Create(XYZ normal, XYZ origin)
    {
      return Plane.CreateByNormalAndOrigin(normal.Normalize(), origin);
    }

    /// <summary>
    /// The point where the line crosses the plane, or null when it runs parallel to it or, bound,
    /// ends before it.
    /// </summary>
    public static XYZ Intersect(this Plane plane, Line line)
    {
      var direction = line.Direction.Normalize();
      var denominator = plane.Normal.DotProduct(direction);
      if (Math.Abs(denominator) < 1e-9)
        return null;

      var start = line.IsBound ? line.GetEndPoint(0) : line.Origin;
      var t = plane.Normal.DotProduct(plane.Origin - start) / denominator;
      if (line.IsBound && (t < -1e-9 || t > line.Length + 1e-9))
        return null;

      return start + direction.Multiply(t);
    }

    /// <summary>
    /// The point moved along the normal onto the plane.
    /// </summary>
    public static XYZ ProjectTo(this Plane plane, XYZ point)
    {
      var normal = plane.Normal.Normalize();
      return point - normal.Multiply(normal.DotProduct(point - plane.Origin));
    }
  }
  /* *********************************************************************************** */
}
