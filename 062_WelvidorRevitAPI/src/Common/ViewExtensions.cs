using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Common
{
  /* *********************************************************************************** */
  /// <summary>
  /// View functions.
  /// </summary>
  public static class ViewExtensions
  {
    /// <summary>
    /// The open UI view of the view, or null when the view is not open.
    /// </summary>
    public static UIView UiView(this Autodesk.Revit.DB.View view)
    {
      var uiDocument = new UIDocument(view.Document);
      return uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view.Id);
    }

    /// <summary>
    /// True when any of the points lies inside the view's crop box (always true for an uncropped view).
    /// </summary>
    public static bool ContainsPoints(this Autodesk.Revit.DB.View view, List<XYZ> points)
    {
      if (!view.CropBoxActive || view.CropBox == null)
        return true;

      var cropBox = view.CropBox;
      var toView = (cropBox.Transform ?? Transform.Identity).Inverse;
      foreach (var point in points)
      {
        var p = toView.OfPoint(point);
        if (p.X >= cropBox.Min.X && p.X <= cropBox.Max.X && p.Y >= cropBox.Min.Y && p.Y <= cropBox.Max.Y)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Gives the view a work plane through its origin, normal to its view direction, and returns it.
    /// </summary>
    public static SketchPlane CreateSketchPlane(this Autodesk.Revit.DB.View view)
    {
      var plane = Plane.CreateByNormalAndOrigin(view.ViewDirection, view.Origin);
      var sketchPlane = SketchPlane.Create(view.Document, plane);
      view.SketchPlane = sketchPlane;
      return sketchPlane;
    }
  }
  /* *********************************************************************************** */
}
