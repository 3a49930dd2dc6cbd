namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// Unit constants of the Revit helpers.
  /// </summary>
  public static class Utility
  {
    /// <summary>
    /// Millimetres in a foot, Revit's internal length unit.
    /// </summary>
    public const double knFeetToMM = 304.8;
  }
}
