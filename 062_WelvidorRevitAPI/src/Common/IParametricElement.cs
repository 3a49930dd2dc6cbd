namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// An element that updates its own parameters of a role.
  /// </summary>
  public interface IParametricElement
  {
    bool UpdateParameters(ParameterRole role);
  }
}
