namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// Where a parameter lives: on the host element, in a schema, or on the local or remote side of a mapping.
  /// </summary>
  public enum ParameterDomain
  {
    Host,
    Schema,
    local,
    remote
  }
}
