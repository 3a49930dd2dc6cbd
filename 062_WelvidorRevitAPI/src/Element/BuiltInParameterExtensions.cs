using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Built-in parameters by their ids and names.
  /// </summary>
  public static class BuiltInParameterExtensions
  {
    public static BuiltInParameter GetBuiltInParameter(this int id)
    {
      return (BuiltInParameter)id;
    }

    /// <summary>
    /// The parameter's name; empty for an id that names no built-in parameter.
    /// </summary>
    public static string SafeGetName(this BuiltInParameter parameter)
    {
      return Enum.IsDefined(typeof(BuiltInParameter), parameter) ? parameter.ToString() : string.Empty;
    }
  }
}
