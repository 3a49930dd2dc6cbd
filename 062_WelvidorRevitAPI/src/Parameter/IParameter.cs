namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// A parameter that the mapping views list: identified by its name and identifier string.
  /// </summary>
  public interface IParameter : IParameterIdentifier
  {
  }
}
