using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /* *********************************************************************************** */
  /// <summary>
  /// Element iteration functions.
  /// </summary>
  public static class ElementIter
  {
    /// <summary>
    /// The views of the category whose type is one of the given types; templates only when asked for.
    /// </summary>
    public static List<Autodesk.Revit.DB.View> ViewInstances(this Document document, BuiltInCategory category, HashSet<ViewType> viewTypes, bool includeTemplates)
    {
      return new FilteredElementCollector(document).OfCategory(category).WhereElementIsNotElementType()
        .OfType<Autodesk.Revit.DB.View>()
        .Where(v => viewTypes.Contains(v.ViewType) && (includeTemplates || !v.IsTemplate))
        .ToList();
    }
  }
  /* *********************************************************************************** */
}
