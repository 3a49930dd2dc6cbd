using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.RevitAPI.Common
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Selection functions.
  /// </summary>
  public static class SelectionExtension
  {
    /// <summary>
    /// Empties the selection.
    /// </summary>
    public static void ClearSelection(this Selection selection)
    {
      selection.SetElementIds(new List<ElementId>());
    }

    /// <summary>
    /// Adds the elements to the selection.
    /// </summary>
    public static void AddToSelection(this Selection selection, IEnumerable<Autodesk.Revit.DB.Element> elements)
    {
      var ids = selection.GetElementIds().ToList();
      ids.AddRange(elements.Select(e => e.Id).Where(id => !ids.Contains(id)));
      selection.SetElementIds(ids);
    }

    /// <summary>
    /// The selected elements of the document.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> SelectionElements(this Selection selection, Document document)
    {
      return selection.GetElementIds().Select(document.GetElement).Where(e => e != null).ToList();
    }

    /// <summary>
    /// The number of selected elements.
    /// </summary>
    public static int Count(this Selection selection)
    {
      return selection.GetElementIds().Count;
    }
  }
  /* *********************************************************************************** */
}
