using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.View
{
  /* *********************************************************************************** */
  /// <summary>
  /// The user's answer to the view selection dialog.
  /// </summary>
  public class FilteredViewData
  {
    public ViewSelectionType ViewSelectionType { get; set; }

    /// <summary>
    /// The views to search (ViewSelectionType.OpenViews).
    /// </summary>
    public List<Autodesk.Revit.DB.View> FilteredViews { get; set; } = new List<Autodesk.Revit.DB.View>();

    /// <summary>
    /// The one view to show (ViewSelectionType.SelectedView).
    /// </summary>
    public ElementId SelectedViewId { get; set; } = ElementId.InvalidElementId;
  }
  /* *********************************************************************************** */
}
