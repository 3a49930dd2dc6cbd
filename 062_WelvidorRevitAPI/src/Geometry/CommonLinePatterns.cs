namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// Line patterns that line styles are drawn with.
  /// </summary>
  public enum CommonLinePatterns
  {
    Solid,
    Dashed
  }
}
