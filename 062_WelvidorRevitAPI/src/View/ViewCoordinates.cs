using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.View
{
  /* *********************************************************************************** */
  /// <summary>
  /// Screen to model coordinates.
  /// </summary>
  public static class ViewCoordinates
  {
    /// <summary>
    /// The model point under the screen point in the UI view: the window rectangle maps onto the
    /// zoomed model rectangle, in the view plane.
    /// </summary>
    public static XYZ ToModelCoordinatesIn(this Autodesk.Revit.DB.View view, UIView uiView, System.Drawing.Point point)
    {
      var rect = uiView.GetWindowRectangle();
      var corners = uiView.GetZoomCorners();
      XYZ min = corners.First(), max = corners.Last();
      var diagonal = max - min;
      var width = diagonal.DotProduct(view.RightDirection);
      var height = diagonal.DotProduct(view.UpDirection);
      var fx = (double)(point.X - rect.Left) / (rect.Right - rect.Left);
      var fy = (double)(point.Y - rect.Top) / (rect.Bottom - rect.Top);
      return min + view.RightDirection.Multiply(fx * width) + view.UpDirection.Multiply((1 - fy) * height);
    }
  }
  /* *********************************************************************************** */
}
