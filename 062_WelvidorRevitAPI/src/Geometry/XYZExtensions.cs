using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// Point and vector functions.
  /// </summary>
  public static class XYZExtensions
  {
    /// <summary>
    /// The point (or, with isVector, the vector) in the local coordinates of the coordinate system.
    /// </summary>
    public static XYZ TransformTo(this XYZ value, Transform coordinateSystem, bool isVector)
    {
      var toLocal = coordinateSystem.Inverse;
      return isVector ? toLocal.OfVector(value) : toLocal.OfPoint(value);
    }

    /// <summary>
    /// The X and Y of the point as UV.
    /// </summary>
    public static UV ToUV(this XYZ value)
    {
      return new UV(value.X, value.Y);
    }
  }
  /* *********************************************************************************** */
}
