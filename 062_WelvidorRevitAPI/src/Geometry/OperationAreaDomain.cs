namespace Welvidor.RevitAPI.Geometry
{
  /// <summary>
  /// The discipline of an operation area.
  /// </summary>
  public enum OperationAreaDomain
  {
    Electrical,
    Sprinkler
  }
}
