namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// Which edge of a segment's section lies on its drawn line, up and down.
  /// </summary>
  public enum VerticalJustification
  {
    Top,
    Center,
    Bottom
  }
}
