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
    public static XYZ TransformTo(this XYZ value, Transform coordinateSystem, bool isVector = false)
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

    /// <summary>
    /// The vector (or point) given in the local coordinates of the coordinate system, in world coordinates.
    /// </summary>
    public static XYZ TransformFrom(this XYZ value, Transform coordinateSystem)
    {
      return coordinateSystem.OfPoint(value);
    }

    /// <summary>
    /// The point with its Z dropped.
    /// </summary>
    public static XYZ ToXy(this XYZ value)
    {
      return new XYZ(value.X, value.Y, 0);
    }

    /// <summary>
    /// The point with each coordinate converted from internal units (feet) to the unit.
    /// </summary>
    public static XYZ FromInternalUnits(this XYZ value, ForgeTypeId unit)
    {
      return new XYZ(UnitUtils.ConvertFromInternalUnits(value.X, unit), UnitUtils.ConvertFromInternalUnits(value.Y, unit), UnitUtils.ConvertFromInternalUnits(value.Z, unit));
    }

    /// <summary>
    /// True when the two vectors point along the same or opposite directions.
    /// </summary>
    public static bool IsParallelTo(this XYZ value, XYZ other)
    {
      return value.Normalize().CrossProduct(other.Normalize()).GetLength() < 1e-9;
    }

    /// <summary>
    /// The point given in the unit, in Revit's internal units.
    /// </summary>
    public static XYZ ToInternalUnits(this XYZ value, ForgeTypeId unit)
    {
      return new XYZ(UnitUtils.ConvertToInternalUnits(value.X, unit), UnitUtils.ConvertToInternalUnits(value.Y, unit), UnitUtils.ConvertToInternalUnits(value.Z, unit));
    }

    /// <summary>
    /// The vector turned by the angle about the axis through the origin, counter-clockwise seen
    /// from the axis' tip, or clockwise when counterClockwise is false.
    /// </summary>
    public static XYZ RotateOnPlane(this XYZ value, XYZ origin, XYZ axis, double angle, bool counterClockwise)
    {
      return Transform.CreateRotationAtPoint(axis, counterClockwise ? angle : -angle, origin).OfPoint(value);
    }
  }
  /* *********************************************************************************** */
}
