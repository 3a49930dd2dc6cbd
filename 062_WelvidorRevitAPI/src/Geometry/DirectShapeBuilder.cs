using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Makes direct shapes of curves.
  /// </summary>
  public static class DirectShapeBuilder
  {
    /// <summary>
    /// A direct shape of the category made of arcs, each through three points (end, end, point on arc).
    /// </summary>
    public static DirectShape CreateArcBased(Document document, Tuple<XYZ, XYZ, XYZ>[] arcs, BuiltInCategory category)
    {
      return Create(document, arcs.Select(a => (GeometryObject)Arc.Create(a.Item1, a.Item2, a.Item3)), category);
    }

    /// <summary>
    /// A direct shape of the category made of lines between the point pairs.
    /// </summary>
    public static DirectShape CreateLineBased(Document document, Tuple<XYZ, XYZ>[] lines, BuiltInCategory category)
    {
      return Create(document, lines.Select(l => (GeometryObject)Line.CreateBound(l.Item1, l.Item2)), category);
    }

    private static DirectShape Create(Document document, IEnumerable<GeometryObject> shape, BuiltInCategory category)
    {
      var directShape = DirectShape.CreateElement(document, new ElementId(category));
      directShape.SetShape(shape.ToList());
      return directShape;
    }
  }
  /* *********************************************************************************** */
}
