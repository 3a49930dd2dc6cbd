/*
 * Sorts views into two ranks: 0 when the view's GenLevel is in the given set, 1 otherwise. Views
 * with no level, or a null set, always rank 1.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.View
{
  /* *********************************************************************************** */
  /// <summary>
  /// Orders views whose level is one of the given levels before the others.
  /// </summary>
  public class ViewLevelComparer : IComparer<Autodesk.Revit.DB.View>
  {
    private readonly HashSet<ElementId> levelIds;

    public ViewLevelComparer(HashSet<ElementId> levelIds)
    {
      this.levelIds = levelIds;
    }

    public int Compare(Autodesk.Revit.DB.View x, Autodesk.Revit.DB.View y)
    {
      // Views of one rank compare equal, so their order among themselves is left to the sorting
      // method: OrderBy keeps it, List.Sort may not.
      return Rank(x).CompareTo(Rank(y));
    }

    private int Rank(Autodesk.Revit.DB.View view)
    {
      var level = view.GenLevel;
      return level != null && levelIds != null && levelIds.Contains(level.Id) ? 0 : 1;
    }
  }
  /* *********************************************************************************** */
}
