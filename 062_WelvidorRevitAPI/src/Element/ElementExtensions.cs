using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// Element functions.
  /// </summary>
  public static class ElementExtensions
  {
    /// <summary>
    /// The element's category as a built-in category number, or INVALID when it has none.
    /// </summary>
    public static int CategoryOf(this Autodesk.Revit.DB.Element element)
    {
      var category = element.Category;
      return category == null ? (int)BuiltInCategory.INVALID : category.Id.IntegerValue;
    }

    /// <summary>
    /// The element's category id value, or INVALID when it has none.
    /// </summary>
    public static long CategoryOf64(this Autodesk.Revit.DB.Element element)
    {
      var category = element.Category;
      return category == null ? (long)BuiltInCategory.INVALID : category.Id.Value;
    }

    /// <summary>
    /// The element's category id value as int32, or INVALID when it has none.
    /// </summary>
    public static int CategoryOf32(this Autodesk.Revit.DB.Element element)
    {
      return (int)element.CategoryOf64();
    }

    /// <summary>
    /// True for instances, false for element types.
    /// </summary>
    public static bool IsInstance(this Autodesk.Revit.DB.Element element)
    {
      return !(element is ElementType);
    }

    /// <summary>
    /// The element's level, or null when it has none.
    /// </summary>
    public static Level Level(this Autodesk.Revit.DB.Element element)
    {
      var levelId = element.LevelId;
      if (levelId == null || levelId == ElementId.InvalidElementId)
        return null;

      return element.Document.GetElement(levelId) as Level;
    }

    /// <summary>
    /// The element's insertion point, or null when it is not placed by a point.
    /// </summary>
    public static XYZ LocationPoint(this Autodesk.Revit.DB.Element element)
    {
      var location = element.Location as Autodesk.Revit.DB.LocationPoint;
      return location?.Point;
    }

    /// <summary>
    /// The element's geometry objects: the curve of a curve element, else its model geometry.
    /// </summary>
    public static System.Collections.Generic.List<GeometryObject> GetGeometry(this Autodesk.Revit.DB.Element element)
    {
      var result = new System.Collections.Generic.List<GeometryObject>();
      if (element is CurveElement curveElement && curveElement.GeometryCurve != null)
        result.Add(curveElement.GeometryCurve);
      else
        result.AddRange(element.get_Geometry(new Options()));
      return result;
    }
  }
  /* *********************************************************************************** */
}
