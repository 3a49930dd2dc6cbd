namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// Parameter helpers.
  /// </summary>
  public static class ParameterExtensions
  {
    /// <summary>
    /// The parameter's identity, as parameter maps name it.
    /// </summary>
    public static IParameter Identifier(this Autodesk.Revit.DB.Parameter parameter)
    {
      return new ParameterIdentifier(parameter);
    }
  }
}
