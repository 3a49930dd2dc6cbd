using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Common
{
  using Document = Autodesk.Revit.DB.Document;
  /* *********************************************************************************** */
  /// <summary>
  /// Document functions.
  /// </summary>
  public static class DocumentExtensions
  {
    /// <summary>
    /// All levels of the document, lowest first.
    /// </summary>
    public static List<Level> Levels(this Document document)
    {
      return new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
    }

    /// <summary>
    /// The highest level at or below the elevation; the lowest level when the elevation is below all of
    /// them; null when there are no levels.
    /// </summary>
    public static Level SolveLevelOfElevation(this Document document, List<Level> levels, double elevation)
    {
      if (levels == null || levels.Count == 0)
        return null;

      var sorted = levels.OrderBy(l => l.Elevation).ToList();
      var below = sorted.LastOrDefault(l => l.Elevation <= elevation);
      return below ?? sorted[0];
    }
  }
  /* *********************************************************************************** */
}
