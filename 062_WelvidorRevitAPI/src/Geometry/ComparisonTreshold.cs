namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// Tolerances for comparing numbers.
  /// </summary>
  public static class ComparisonTreshold
  {
    /// <summary>
    /// Values closer than this count as equal.
    /// </summary>
    public const double DECIMAL_COMPARISON_TRESHOLD = 1e-6;
  }
}
