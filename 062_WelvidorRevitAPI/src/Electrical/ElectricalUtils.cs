using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.RevitAPI.Electrical
{
  /// <summary>
  /// Circuits of electrical elements.
  /// </summary>
  public static class ElectricalUtils
  {
    /// <summary>
    /// The circuits the model's element feeds or belongs to; null when there is no model.
    /// </summary>
    public static List<ElectricalSystem> GetAllElectricalSystems(MEPModel model)
    {
      return model?.GetAllElectricalSystems().ToList();
    }

    /// <summary>
    /// The circuits the panel feeds.
    /// </summary>
    public static List<ElectricalSystem> AssignedElectricalSystems(Autodesk.Revit.DB.Element panel)
    {
      return new FilteredElementCollector(panel.Document).OfClass(typeof(ElectricalSystem)).Cast<ElectricalSystem>()
        .Where(s => s.BaseEquipment?.Id == panel.Id).ToList();
    }

    /// <summary>
    /// The circuit itself, or the first circuit a device belongs to; null for other elements.
    /// </summary>
    public static ElectricalSystem GetElectricalSystem(Autodesk.Revit.DB.Element element)
    {
      if (element is ElectricalSystem system)
      {
        return system;
      }
      return (element as FamilyInstance)?.MEPModel?.GetAllElectricalSystems().FirstOrDefault(s => s.BaseEquipment?.Id != element.Id);
    }

    /// <summary>
    /// True for a power circuit.
    /// </summary>
    public static bool IsPowerCircuit(this ElectricalSystem system)
    {
      return system.SystemType == ElectricalSystemType.PowerCircuit || system.SystemType == ElectricalSystemType.PowerBalanced || system.SystemType == ElectricalSystemType.PowerUnBalanced;
    }
  }
}
