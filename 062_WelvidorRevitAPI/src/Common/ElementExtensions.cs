using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Common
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
  }
  /* *********************************************************************************** */
}
