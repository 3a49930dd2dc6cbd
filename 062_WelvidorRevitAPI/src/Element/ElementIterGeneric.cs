using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Typed element iteration functions.
  /// </summary>
  public static class ElementIterGeneric
  {
    /// <summary>
    /// The element of the id as the class, or null.
    /// </summary>
    public static T FetchElement<T>(Document document, ElementId elementId) where T : Autodesk.Revit.DB.Element
    {
      return document.FetchElement<T>(elementId);
    }

    /// <summary>
    /// The instances of the class in the category.
    /// </summary>
    public static List<T> Instances<T>(Document document, BuiltInCategory category) where T : Autodesk.Revit.DB.Element
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType().OfType<T>().ToList();
    }

    /// <summary>
    /// All elements of the class in the document.
    /// </summary>
    public static FilteredElementCollector ElementsCollector<T>(this Document document) where T : Autodesk.Revit.DB.Element
    {
      return new FilteredElementCollector(document).OfClass(typeof(T));
    }

    /// <summary>
    /// All elements of the class in the document.
    /// </summary>
    public static List<T> Elements<T>(Document document) where T : Autodesk.Revit.DB.Element
    {
      return new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();
    }

    /// <summary>
    /// The element types of the class, all or those of the category.
    /// </summary>
    public static List<T> ElementTypes<T>(Document document, BuiltInCategory? category = null) where T : ElementType
    {
      var collector = new FilteredElementCollector(document).OfClass(typeof(T));
      return (category.HasValue ? collector.OfCategory(category.Value) : collector).Cast<T>().ToList();
    }
  }
  /* *********************************************************************************** */
}
