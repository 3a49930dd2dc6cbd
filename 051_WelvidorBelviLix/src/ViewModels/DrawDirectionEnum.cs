namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Draw direction for riser diagram
  /// </summary>
  public enum DrawDirectionEnum
  {
    /// <summary>
    /// Starts at 1: DOWNDirection is 2, RIGHTDirection 3; 0 matches no direction.
    /// </summary>
    UPDirection = 1,
    DOWNDirection,
    RIGHTDirection
  }
}
