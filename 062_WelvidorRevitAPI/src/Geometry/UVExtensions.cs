using System;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// 2D point and vector functions.
  /// </summary>
  public static class UVExtensions
  {
    /// <summary>
    /// The counter-clockwise angle from the vector to the other, in radians from 0 to 2π.
    /// </summary>
    public static double AngleTo(this UV value, UV other)
    {
      var angle = Math.Atan2(value.U * other.V - value.V * other.U, value.U * other.U + value.V * other.V);
      return angle < 0 ? angle + 2 * Math.PI : angle;
    }

    /// <summary>
    /// The point on the circle of the radius around this centre at the angle (degrees, counter-clockwise from U).
    /// </summary>
    public static UV PointInCircle(this UV center, double radius, double angleDeg)
    {
      var angle = angleDeg * Math.PI / 180;
      return new UV(center.U + radius * Math.Cos(angle), center.V + radius * Math.Sin(angle));
    }

    /// <summary>
    /// The point at the height.
    /// </summary>
    public static XYZ ToXYZ(this UV value, double z)
    {
      return new XYZ(value.U, value.V, z);
    }
  }
  /* *********************************************************************************** */
}
