namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// Identifies a parameter: by GUID text for shared parameters, by name otherwise.
  /// </summary>
  public interface IParameterIdentifier
  {
    string Name { get; }

    string IdentifierString { get; }
  }
}
