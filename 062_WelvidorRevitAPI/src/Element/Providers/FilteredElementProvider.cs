using System.Collections.Generic;
using System.Linq;

namespace Welvidor.RevitAPI.Element.Providers
{
  /* *********************************************************************************** */
  /// <summary>
  /// The elements of another provider that the element filter allows (all of them when no
  /// filter is set).
  /// </summary>
  public class FilteredElementProvider : IElementProvider
  {
    private readonly IElementProvider source;

    public FilteredElementProvider()
    {
    }

    public FilteredElementProvider(IElementProvider source)
    {
      this.source = source;
    }

    public IElementFilter ElementFilter { get; set; }

    public virtual IEnumerable<Autodesk.Revit.DB.Element> Elements
    {
      get { return FilterElements(source?.Elements); }
    }

    /// <summary>
    /// The elements the filter allows; none for no elements.
    /// </summary>
    protected IEnumerable<Autodesk.Revit.DB.Element> FilterElements(IEnumerable<Autodesk.Revit.DB.Element> elements)
    {
      return (elements ?? Enumerable.Empty<Autodesk.Revit.DB.Element>())
        .Where(e => e != null && (ElementFilter == null || ElementFilter.AllowsElement(e))).ToList();
    }
  }
  /* *********************************************************************************** */
}
