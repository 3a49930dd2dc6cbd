using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.Features.Common
{
  /// <summary>
  /// One entry of a riser diagram update: an electrical element (panel, circuit or device) and the
  /// schematic symbol it is drawn with, and what the update does with them. As a row of the
  /// update dialog, it is active while it is enabled.
  /// </summary>
  public class RiserDiagramSchematicElementData : IItemVM
  {
    /// <summary>
    /// A schematic symbol found in the diagram; its electrical element is set once it is matched.
    /// </summary>
    public RiserDiagramSchematicElementData(FamilyInstance schematicElement, RiserDiagramUpdateActions action)
    {
      SchematicElement = schematicElement;
      Action = action;
    }

    /// <summary>
    /// A panel or a circuit, under the parent panel and its symbol (null for a main panel).
    /// </summary>
    public RiserDiagramSchematicElementData(Element electricalElement, ElectricalPanel parentPanel, Element parentPanelSymbolElement, RiserDiagramUpdateActions action)
    {
      ElectricalElement = electricalElement;
      ParentPanel = parentPanel;
      ParentPanelSymbolElement = parentPanelSymbolElement;
      Circuit = electricalElement as Autodesk.Revit.DB.Electrical.ElectricalSystem;
      Action = action;
    }

    /// <summary>
    /// A device on its circuit, drawn once for the numberOfSimilar devices like it.
    /// </summary>
    public RiserDiagramSchematicElementData(ElectricalDevice device, ElectricalPanel parentPanel, Element parentPanelSymbolElement, Element circuit, int numberOfSimilar, RiserDiagramUpdateActions action)
    {
      ElectricalElementAsElecDevice = device;
      ElectricalElement = device?.Instance;
      ParentPanel = parentPanel;
      ParentPanelSymbolElement = parentPanelSymbolElement;
      Circuit = circuit;
      NumberOfSimilar = numberOfSimilar;
      Action = action;
    }

    public RiserDiagramUpdateActions Action { get; set; }

    public Element ElectricalElement { get; set; }

    public ElectricalDevice ElectricalElementAsElecDevice { get; set; }

    public FamilyInstance SchematicElement { get; set; }

    public ElectricalPanel ParentPanel { get; set; }

    public Element ParentPanelSymbolElement { get; set; }

    public Element Circuit { get; set; }

    public int NumberOfSimilar { get; set; }

    public TextNote PairedTextNote { get; set; }

    /// <summary>
    /// The schematic supply lines drawn for this element, by the unique id of their circuit.
    /// </summary>
    public Dictionary<string, FamilyInstance> LinkedSchematicCircuits { get; } = new Dictionary<string, FamilyInstance>();

    public List<RiserDiagramSchematicElementData> SchematicDevicesToUpdateSimilarCount { get; set; }

    public bool InUse { get; set; } = true;

    public bool IsEnabled { get; set; } = true;

    public bool IsUpdateDevicegroups { get; set; }

    /// <summary>
    /// The type name shown in the update dialog; set by Read.
    /// </summary>
    public string ElementTypeName { get; private set; }

    public long Id => ElectricalElement?.Id.Value ?? SchematicElement?.Id.Value ?? 0;

    public bool IsSelected { get; set; }

    public bool IsActive
    {
      get => IsEnabled;
      set => IsEnabled = value;
    }

    public bool IsVisible { get; private set; } = true;

    /// <summary>
    /// Shows the row where its type name holds the text (any row for an empty text).
    /// </summary>
    public void ApplyFilter(string filterText)
    {
      IsVisible = string.IsNullOrEmpty(filterText) || (ElementTypeName ?? string.Empty).IndexOf(filterText, System.StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// The supply line drawn for this element's circuit, if any.
    /// </summary>
    public FamilyInstance GetSchematicSupplyLine()
    {
      if (Circuit == null)
        return null;
      LinkedSchematicCircuits.TryGetValue(Circuit.UniqueId, out FamilyInstance line);
      return line;
    }

    /// <summary>
    /// Prepares the texts the update dialog shows: the type name of the electrical element, else
    /// of the schematic symbol.
    /// </summary>
    public void Read()
    {
      Element elem = ElectricalElement ?? SchematicElement;
      if (elem == null || !elem.IsValidObject)
      {
        ElementTypeName = string.Empty;
        return;
      }
      Element type = elem.Document.GetElement(elem.GetTypeId());
      ElementTypeName = type != null ? type.Name : elem.Name;
    }
  }
}
