using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Helpers for MEP systems.
  /// </summary>
  public static class MEPSystemExtension
  {
    /// <summary>
    /// The elements of the system (for a circuit, the devices it feeds), empty for none.
    /// </summary>
    public static List<Autodesk.Revit.DB.Element> ElementList(this MEPSystem system)
    {
      return system?.Elements?.Cast<Autodesk.Revit.DB.Element>().ToList() ?? new List<Autodesk.Revit.DB.Element>();
    }
  }
}
