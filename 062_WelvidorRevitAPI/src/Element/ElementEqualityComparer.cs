using System.Collections.Generic;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Elements are equal when they are the same element of the same document.
  /// </summary>
  public class ElementEqualityComparer : IEqualityComparer<Autodesk.Revit.DB.Element>
  {
    public bool Equals(Autodesk.Revit.DB.Element x, Autodesk.Revit.DB.Element y)
    {
      if (ReferenceEquals(x, y))
        return true;
      if (x == null || y == null)
        return false;
      return x.Id == y.Id && ReferenceEquals(x.Document, y.Document);
    }

    public int GetHashCode(Autodesk.Revit.DB.Element obj)
    {
      return obj?.Id.GetHashCode() ?? 0;
    }
  }
}
