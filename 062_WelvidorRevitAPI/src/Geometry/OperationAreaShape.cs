namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// The outline of an operation area.
  /// </summary>
  public enum OperationAreaShape
  {
    Undefined,
    Circle,
    Sector,
    Diamond,
    Rectangle
  }
}
