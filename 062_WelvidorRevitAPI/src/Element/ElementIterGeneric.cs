using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// Typed element iteration functions.
  /// </summary>
  public static class ElementIterGeneric
  {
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
    public static FilteredElementCollector ElementsCollector<T>(Document document) where T : Autodesk.Revit.DB.Element
    {
      return new FilteredElementCollector(document).OfClass(typeof(T));
    }
  }
  /* *********************************************************************************** */
}
