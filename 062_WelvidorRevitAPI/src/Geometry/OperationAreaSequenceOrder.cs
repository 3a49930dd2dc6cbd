namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// The place of an operation area among an element's areas, smallest first.
  /// </summary>
  public enum OperationAreaSequenceOrder
  {
    First,
    Second,
    Third
  }
}
