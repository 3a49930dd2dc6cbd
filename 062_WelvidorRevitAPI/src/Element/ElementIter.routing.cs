using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementIter
  {
    /// <summary>
    /// The elements of the class (e.g. the forms of a mass family).
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> Elements(Document document, System.Type elementClass)
    {
      return new FilteredElementCollector(document).OfClass(elementClass).ToList();
    }
  }
}
