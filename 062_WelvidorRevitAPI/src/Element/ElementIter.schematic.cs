/*
 * Collects every ElectricalSystem element of a document into a new list through a class filter.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementIter
  {
    /// <summary>
    /// Every circuit of the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Electrical.ElectricalSystem> ElectricalSystems(Document document)
    {
      // Each call runs a fresh collector, so the list reflects the document at call time.
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Electrical.ElectricalSystem))
        .Cast<Autodesk.Revit.DB.Electrical.ElectricalSystem>().ToList();
    }
  }
}
