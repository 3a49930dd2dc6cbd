namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// The kind of parameters to update on an element.
  /// </summary>
  public enum ParameterRole
  {
    Dependent,
    SurfaceArea
  }
}
