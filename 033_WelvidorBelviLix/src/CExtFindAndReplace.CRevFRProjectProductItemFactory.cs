using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  partial class CRevFRProjectProductItemFactory
  {
    /// <summary>
    /// An assembly type can be found and replaced once the model holds an instance of it.
    /// </summary>
    private bool isAssemblyTypeSupported(AssemblyType assemblyType)
    {
      return CRevAssemblyType.get(assemblyType).instanceElements.Count > 0;
    }
  }
}
