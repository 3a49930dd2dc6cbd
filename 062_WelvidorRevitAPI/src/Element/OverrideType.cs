namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// How elements are shown highlighted: by the colour of their lines, or by their surfaces filled with the colour.
  /// </summary>
  public enum OverrideType
  {
    Visibility,
    SurfaceColor,
    Projection
  }
}
