using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using Document = Autodesk.Revit.DB.Document;

  public static partial class ElementIter
  {
    /// <summary>
    /// The views of the document, templates left out.
    /// </summary>
    public static List<Autodesk.Revit.DB.View> ViewInstances(this Document document)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.View)).Cast<Autodesk.Revit.DB.View>().Where(v => !v.IsTemplate).ToList();
    }

    /// <summary>
    /// The instances (no element types) of the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(this Document document)
    {
      return new FilteredElementCollector(document).WhereElementIsNotElementType().ToList();
    }

    /// <summary>
    /// The instances (no element types) that belong to the view.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementInstances(this Document document, ElementId viewId)
    {
      return new FilteredElementCollector(document, viewId).WhereElementIsNotElementType().ToList();
    }
  }
}
