using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The element instances of a document, or of one of its views, that pass the Revit filters
  /// added to it.
  /// </summary>
  public class DocumentElementsProvider : IElementProvider
  {
    private readonly Autodesk.Revit.DB.Document document;
    private readonly ElementId viewId;
    private readonly List<ElementFilter> filters = new List<ElementFilter>();

    public DocumentElementsProvider(Autodesk.Revit.DB.Document document)
    {
      this.document = document;
    }

    public DocumentElementsProvider(Autodesk.Revit.DB.Document document, ElementId viewId)
    {
      this.document = document;
      this.viewId = viewId;
    }

    /// <summary>Keeps only the elements that pass the filter as well.</summary>
    public void WherePasses(ElementFilter filter)
    {
      filters.Add(filter);
    }

    public IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      get
      {
        FilteredElementCollector collector = viewId != null ? new FilteredElementCollector(document, viewId) : new FilteredElementCollector(document);
        collector = collector.WhereElementIsNotElementType();
        foreach (ElementFilter filter in filters)
        {
          collector = collector.WherePasses(filter);
        }
        return collector.ToElements();
      }
    }
  }
  /* *********************************************************************************** */
}
