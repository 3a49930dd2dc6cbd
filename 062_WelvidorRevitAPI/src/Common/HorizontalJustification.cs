namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// Which edge of a segment's section lies on its drawn line, sideways.
  /// </summary>
  public enum HorizontalJustification
  {
    Left,
    Center,
    Right
  }
}
