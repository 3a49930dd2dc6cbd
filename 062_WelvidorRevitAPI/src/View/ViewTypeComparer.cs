using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.View
{
  /* *********************************************************************************** */
  /// <summary>
  /// Orders views by type: floor plans, ceiling plans, drafting views, sections, 3D views, then the rest.
  /// </summary>
  public class ViewTypeComparer : IComparer<Autodesk.Revit.DB.View>
  {
    private static readonly List<ViewType> order = new List<ViewType> { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.DraftingView, ViewType.Section, ViewType.ThreeD };

    public int Compare(Autodesk.Revit.DB.View x, Autodesk.Revit.DB.View y)
    {
      return Rank(x).CompareTo(Rank(y));
    }

    private static int Rank(Autodesk.Revit.DB.View view)
    {
      var index = order.IndexOf(view.ViewType);
      return index < 0 ? order.Count : index;
    }
  }
  /* *********************************************************************************** */
}
