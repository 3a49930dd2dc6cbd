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
    Rectangle,
    /// <summary>The names the operation area drawing reads for the same shapes.</summary>
    Round = Circle,
    RoundSector = Sector,
    FourLeaf = Diamond
  }
}
