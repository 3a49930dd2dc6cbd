/*
 * Turns the UI document's current selection into elements and passes them through the base class's
 * FilterElements.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The elements currently selected in a document (those the element filter allows).
  /// </summary>
  public class SelectionProvider : FilteredElementProvider
  {
    private readonly UIDocument uiDocument;

    public SelectionProvider(UIDocument uiDocument)
    {
      this.uiDocument = uiDocument;
    }

    public override IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      get
      {
        // The selection is read afresh on every access, so the result follows it as it is then.
        // Ids are resolved in the UI document's own Document.
        return FilterElements(uiDocument.Selection.GetElementIds().Select(id => uiDocument.Document.GetElement(id)));
      }
    }
  }
  /* *********************************************************************************** */
}
