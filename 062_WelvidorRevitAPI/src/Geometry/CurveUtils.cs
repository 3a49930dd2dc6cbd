using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Geometry
{
  /* *********************************************************************************** */
  /// <summary>
  /// Curve element functions.
  /// </summary>
  public static class CurveUtils
  {
    /// <summary>
    /// A new detail curve in the view drawn with the line style (made when missing and createStyle is set).
    /// </summary>
    public static DetailCurve CreateNewDetailCurve(Autodesk.Revit.DB.View view, Curve curve, LineStyle style, bool createStyle)
    {
      var detailCurve = view.Document.Create.NewDetailCurve(view, curve);
      var graphicsStyle = style?.GetGraphicsStyle(view.Document, createStyle);
      if (detailCurve != null && graphicsStyle != null)
        detailCurve.LineStyle = graphicsStyle;

      return detailCurve;
    }
  }
  /* *********************************************************************************** */
}
