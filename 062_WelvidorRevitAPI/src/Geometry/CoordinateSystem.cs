using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// A local coordinate system: an origin and three axes given in world coordinates.
  /// </summary>
  public class CoordinateSystem
  {
    /// <summary>
    /// C'tor.
    /// </summary>
    public CoordinateSystem(XYZ origin, XYZ axisX, XYZ axisY, XYZ axisZ)
    {
      var transform = Transform.Identity;
      transform.Origin = origin;
      transform.BasisX = axisX;
      transform.BasisY = axisY;
      transform.BasisZ = axisZ;
      TransformFrom = transform;
    }

    /// <summary>
    /// Maps local coordinates of this system to world coordinates.
    /// </summary>
    public Transform TransformFrom { get; }
  }
  /* *********************************************************************************** */
}
