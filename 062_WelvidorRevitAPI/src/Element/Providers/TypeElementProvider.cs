/*
 * Extends another provider's elements with their type elements and removes repeats by id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The elements of another provider followed by their type elements, each element once.
  /// </summary>
  public class TypeElementProvider : IElementProvider
  {
    private readonly IElementProvider source;

    public TypeElementProvider(IElementProvider source)
    {
      this.source = source;
    }

    public IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      get
      {
        List<Autodesk.Revit.DB.Element> elements = source.Elements.ToList();
        // An element without a type has an invalid type id, which GetElement answers with null;
        // such entries are dropped.
        IEnumerable<Autodesk.Revit.DB.Element> types = elements.Select(e => e.Document.GetElement(e.GetTypeId())).Where(t => t != null);
        // Repeats are grouped by id and the first is kept: walls W1 and W2 of type T give W1, W2,
        // T.
        return elements.Concat(types).GroupBy(e => e.Id.IntegerValue).Select(g => g.First()).ToList();
      }
    }
  }
  /* *********************************************************************************** */
}
