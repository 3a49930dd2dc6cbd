using System.Collections.Generic;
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
    public static XYZ GetIntersectionPoint(this Line line1, Line line2)
    {
      if (line1.Intersect(line2, out IntersectionResultArray results) != SetComparisonResult.Overlap || results == null || results.Size == 0)
        return null;

      return results.get_Item(0).XYZPoint;
    }

    /// <summary>
    /// Makes the transform a right-handed frame at the origin with the X direction and the normal as Z.
    /// </summary>
    public static void SetTransform(Transform transform, XYZ origin, XYZ directionX, XYZ normal)
    {
      var basisX = directionX.Normalize();
      var basisZ = normal.Normalize();
      transform.Origin = origin;
      transform.BasisX = basisX;
      transform.BasisZ = basisZ;
      transform.BasisY = basisZ.CrossProduct(basisX).Normalize();
    }

    /// <summary>
    /// Adds the curves and solids of the geometry to the lists, going into instances: with their
    /// placement when transformed is true, else as their family defines them.
    /// </summary>
    public static void CurvesAndSolidsFromInstance(IEnumerable<GeometryObject> geometry, ref CurveArray curves, ref List<Solid> solids, bool transformed)
    {
      foreach (GeometryObject g in geometry)
      {
        if (g is Curve curve)
        {
          curves.Append(curve);
        }
        else if (g is Solid solid)
        {
          solids.Add(solid);
        }
        else if (g is GeometryInstance instance)
        {
          CurvesAndSolidsFromInstance(transformed ? instance.GetInstanceGeometry() : instance.GetSymbolGeometry(), ref curves, ref solids, transformed);
        }
      }
    }
  }
  /* *********************************************************************************** */
}
