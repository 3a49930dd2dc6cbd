namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// The identity of a Revit parameter: its name, and its GUID for a shared parameter.
  /// </summary>
  public class ParameterIdentifier : IParameter
  {
    public ParameterIdentifier(Autodesk.Revit.DB.Parameter parameter)
    {
      Name = parameter.Definition?.Name ?? string.Empty;
      IdentifierString = parameter.IsShared ? parameter.GUID.ToString() : Name;
    }

    public string Name { get; }

    public string IdentifierString { get; }
  }
}
