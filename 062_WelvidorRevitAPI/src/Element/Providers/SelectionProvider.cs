using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The elements currently selected in a document.
  /// </summary>
  public class SelectionProvider : IElementProvider
  {
    private readonly UIDocument uiDocument;

    public SelectionProvider(UIDocument uiDocument)
    {
      this.uiDocument = uiDocument;
    }

    /// <summary>When set, only the selected elements it allows are given.</summary>
    public IElementFilter ElementFilter { get; set; }

    public IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      get
      {
        return uiDocument.Selection.GetElementIds().Select(id => uiDocument.Document.GetElement(id))
          .Where(e => e != null && (ElementFilter == null || ElementFilter.AllowsElement(e))).ToList();
      }
    }
  }
  /* *********************************************************************************** */
}
