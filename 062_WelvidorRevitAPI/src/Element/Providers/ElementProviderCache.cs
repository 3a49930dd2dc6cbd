/*
 * Wraps an IElementProvider so its Elements are read once into a list. Later changes to the source
 * are not seen.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The elements of another provider, read from it once and then kept.
  /// </summary>
  public class ElementProviderCache : IElementProvider
  {
    private readonly IElementProvider source;
    private List<Autodesk.Revit.DB.Element> elements;

    public ElementProviderCache(IElementProvider source)
    {
      this.source = source;
    }

    public IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      // An empty result is cached too, since the list is non-null. The source is read again only
      // if an earlier read threw before the list was set.
      get { return elements ?? (elements = source.Elements.ToList()); }
    }
  }
  /* *********************************************************************************** */
}
