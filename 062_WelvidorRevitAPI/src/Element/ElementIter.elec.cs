using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementIter
  {
    /// <summary>
    /// The instances of the family type that belong to the view.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(Document document, FamilySymbol symbol, ElementId viewId)
    {
      return new FilteredElementCollector(document, viewId).OfClass(typeof(FamilyInstance))
        .Where(e => (e as FamilyInstance)?.Symbol?.Id == symbol.Id).ToList();
    }

    /// <summary>
    /// The instances of the category that belong to the view.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(Document document, BuiltInCategory category, ElementId viewId)
    {
      return new FilteredElementCollector(document, viewId).OfCategory(category).WhereElementIsNotElementType().ToList();
    }
  }
}
