using System.Collections.Generic;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// A source of elements.
  /// </summary>
  public interface IElementProvider
  {
    IEnumerable<Autodesk.Revit.DB.Element> Elements { get; }
  }
}
