using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// Section size helpers.
  /// </summary>
  public static class DimensionUtils
  {
    /// <summary>
    /// The distance from the section's centre to the justified edge, up positive: half the height
    /// (the diameter for a round section) for Top, minus that for Bottom, zero for Center.
    /// </summary>
    public static double CalculateOffsetByJustification(DimensionData size, VerticalJustification justification)
    {
      double half = (size.Shape == ConnectorProfileType.Round ? size.Diameter : size.Height) / 2;
      return justification == VerticalJustification.Top ? half : justification == VerticalJustification.Bottom ? -half : 0.0;
    }

    /// <summary>
    /// The sideways distance from the section's centre to the justified edge: half the width
    /// (the diameter for a round section) for Right, minus that for Left, zero for Center.
    /// </summary>
    public static double CalculateOffsetByJustification(DimensionData size, HorizontalJustification justification)
    {
      double half = (size.Shape == ConnectorProfileType.Round ? size.Diameter : size.Width) / 2;
      return justification == HorizontalJustification.Right ? half : justification == HorizontalJustification.Left ? -half : 0.0;
    }
  }
}
