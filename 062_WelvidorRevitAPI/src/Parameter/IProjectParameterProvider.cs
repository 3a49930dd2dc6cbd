using System.Collections;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Parameter
{
  /// <summary>
  /// The parameters a project offers for a category (of type T), listed or found by their
  /// identifier string.
  /// </summary>
  public interface IProjectParameterProvider<T>
  {
    IList ParametersByCategory(BuiltInCategory category);

    T ParameterOfCategory(string identifierString, BuiltInCategory category);
  }
}
