namespace Welvidor.RevitAPI.View
{
  /// <summary>
  /// Follows the cursor's screen point.
  /// </summary>
  public interface IScreenPointFollowUp
  {
    /// <summary>
    /// Handles a new screen point; true when it was used.
    /// </summary>
    bool OnNewScreenPoint(System.Drawing.Point p);
  }
}
