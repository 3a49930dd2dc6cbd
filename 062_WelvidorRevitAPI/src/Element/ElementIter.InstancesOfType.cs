using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementIter
  {
    /// <summary>
    /// The instances of the type in the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(Document document, ElementType type)
    {
      return new FilteredElementCollector(document).WhereElementIsNotElementType().Where(e => e.GetTypeId() == type.Id).ToList();
    }
  }
}
