using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.Element
{
  /// <summary>
  /// Wraps a panel family instance and reads its supply circuit, outgoing circuits, sub-panels and
  /// connected devices. Circuit, sub-panels, devices, main panel and the main-panel flag are cached
  /// on first read and never refreshed, so a changed model needs a new instance.
  /// </summary>
  public class ElectricalPanel : ElementBase
  {
    private ElementId circuitId;
    private List<ElectricalPanel> subPanels;
    private Dictionary<ElementId, List<ElectricalDevice>> connectedDevicesByCircuits;
    private ElectricalPanel mainPanel;
    private FamilyInstance instance;
    private bool? isMainPanel;
    private bool? isELVMainPanel;

    public ElectricalPanel(Autodesk.Revit.DB.Element elem)
        : base(elem)
    {
      if (elem == null)
      {
        // Both null and non-FamilyInstance elements are rejected, so Instance is never null after
        // construction.
        throw new ArgumentNullException("elem is null");
      }

      instance = elem as FamilyInstance;
      if (instance == null)
      {
        throw new InvalidOperationException("elem is not FamilyInstance");
      }
    }

    public FamilyInstance Instance { get => instance; }

    public ElectricalSystem Circuit
    {
      get
      {
        IEnumerable<ElectricalSystem> elsys  = Instance?.MEPModel?.GetAllElectricalSystems();

        // find circuit that contains this panel
        if (circuitId == null && elsys != null)
        {
          // The inner break only leaves the element loop; the outer loop keeps scanning, so if the
          // panel sits in several circuits the last match wins.
          foreach (ElectricalSystem item in elsys)
          {
            foreach (Autodesk.Revit.DB.Element elem in item.ElementList())
            {
              if (elem.Id == ElemID)
              {
                circuitId = item.Id;
                break;
              }
            }
          }
        }

        // electrical panel is (or can be) the main panel if circuitId is still null
        if (circuitId == null)
        {
          // circuitId stays null here, so the search runs again on every read until a supply
          // circuit is found.
          return null;
        }

        return ApiElement.Document.GetElement(circuitId) as ElectricalSystem;
      }
    }

    // Returns connectors for power supply in the electrical panel
    public List<Connector> PowerConnectors
    {
      get
      {
        List<Connector> powerConnectors = new List<Connector>();
        // Only End connectors in the electrical domain with a power system type count; an instance
        // without connectors gives an empty list, never null.
        if (Instance?.MEPModel?.ConnectorManager?.Connectors?.Size > 0)
        {
          foreach (Connector conn in Instance?.MEPModel?.ConnectorManager?.Connectors)
          {
            if (conn.Domain == Domain.DomainElectrical && conn.ConnectorType == ConnectorType.End)
            {
              if (conn.ElectricalSystemType == ElectricalSystemType.PowerBalanced ||
                  conn.ElectricalSystemType == ElectricalSystemType.PowerUnBalanced ||
                  conn.ElectricalSystemType == ElectricalSystemType.PowerCircuit)
              {
                powerConnectors.Add(conn);
              }
            }
          }
        }

        return powerConnectors;
      }
    }

    public int NumberOfPoles
    {
      get
      {
        // number of poles in the electrical panel
        int nPoles = 0;

        // BelviLix own parameter
        if (Parameters.tryGetValue(CSharedParamId.ElectricalPanelNumberOfPoles, out nPoles))
        {
          // Zero or a negative value in the own parameter falls through to the built-in pole
          // count; if that read fails too, nPoles may be left at 0.
          if (nPoles > 0)
          {
            return nPoles;
          }
        }

        // Return built-in parameter if BelviLix parameter value is not valid
        Parameters.tryGetValue(BuiltInParameter.RBS_ELEC_NUMBER_OF_POLES, out nPoles);

        return nPoles;
      }
    }

    // Return sub panels (panels located in the same circuit downstream)
    public List<ElectricalPanel> SubPanels
    {
      get
      {
        if (subPanels != null)
        {
          return subPanels;
        }

        List<ElectricalPanel> subpanels = new List<ElectricalPanel>();
        GetSubPanels(out subpanels);

        // The cache is the list built here, even when empty, so an empty result is not searched
        // again unless the setter clears it.
        this.subPanels = subpanels; // CACHE

        return subPanels;
      }

      set
      {
        subPanels = value;
      }
    }

    public Dictionary<ElementId, List<ElectricalDevice>> ConnectedDevicesByCircuits
    {
      get
      {
        if (connectedDevicesByCircuits != null)
        {
          return connectedDevicesByCircuits;
        }

        connectedDevicesByCircuits = new Dictionary<ElementId, List<ElectricalDevice>>();
        // The out argument replaces the dictionary created just above, so the cached value is the
        // one GetConnectedDevicesByCircuits builds.
        GetConnectedDevicesByCircuits(out connectedDevicesByCircuits);

        return connectedDevicesByCircuits;
      }
    }

    public PartType PanelType => Instance.PartType();

    public string Name
    {
      get
      {
        string panelName = string.Empty;
        Parameters.tryGetValue(BuiltInParameter.RBS_ELEC_PANEL_NAME, out panelName);

        return panelName;
      }
    }

    public virtual ElectricalPanel MainPanel
    {
      get
      {
        // Stays null and is looked up again on each read while the panel has no supply circuit
        // with base equipment.
        if (mainPanel == null)
        {
          // Find main panel of the circuit which panel belongs to
          if (Circuit?.BaseEquipment != null)
          {
            ElectricalPanel el = new ElectricalPanel(Circuit.BaseEquipment);
            this.mainPanel = el;
          }
        }

        return mainPanel;
      }
    }

    public bool IsMainPanel
    {
      get
      {
        if (isMainPanel.HasValue)
        {
          return isMainPanel.Value;
        }

        // If any connected elec. system has a base equipment that is not this --> this is not the main panel
        IEnumerable<ElectricalSystem> elsys = Instance?.MEPModel?.GetAllElectricalSystems();
        // A panel with no electrical systems at all counts as not main.
        if (elsys == null)
        {
          this.isMainPanel = false;
          return false;
        }

        foreach (ElectricalSystem elSys in elsys)
        {
          // Any system fed from other equipment marks the panel as supplied from upstream; systems
          // without base equipment or fed by this panel are ignored.
          if (elSys.BaseEquipment != null && elSys.BaseEquipment.Id != ElemID)
          {
            this.isMainPanel = false;
            return false;
          }
        }

        this.isMainPanel = true;
        return true;
      }
    }

    public bool IsELVMainPanel
    {
      get
      {
        // Uses its own cache, separate from the one behind IsMainPanel.
        if (isELVMainPanel.HasValue)
        {
          return isELVMainPanel.Value;
        }

        // If any connected elec. system that is not a power sys has a base equipment that is not this --> this is not the main panel
        IEnumerable<ElectricalSystem> elsys = Instance?.MEPModel?.GetAllElectricalSystems();
        if (elsys == null)
        {
          this.isELVMainPanel = false;
          return false;
        }

        foreach (ElectricalSystem elSys in elsys)
        {
          // Power and undefined systems are skipped, so only a non-power system fed from other
          // equipment makes this false.
          if (elSys.BaseEquipment != null &&
              elSys.SystemType != ElectricalSystemType.PowerBalanced &&
              elSys.SystemType != ElectricalSystemType.PowerUnBalanced &&
              elSys.SystemType != ElectricalSystemType.PowerCircuit &&
              elSys.SystemType != ElectricalSystemType.UndefinedSystemType &&
              elSys.BaseEquipment.Id != ElemID)
          {
            this.isELVMainPanel = false;
            return false;
          }
        }

        this.isELVMainPanel = true;
        return true;
      }
    }

    public bool HasSubPanels
    {
      get
      {
        if (SubPanels.Count > 0)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }

    // Is this panel supported for calculation.
    // Validation is based on the part type value.
    public virtual bool IsSupportedPanelTypeForCalculation
    {
      get
      {
        PartType type = PanelType;
        if (type == PartType.PanelBoard ||
            type == PartType.Transformer || type == PartType.SwitchBoard)
        {
          return true;
        }

        return false;
      }
    }

    public static bool IsElectricalPanel(Autodesk.Revit.DB.Element panel)
    {
      // Electrical panel have to have category electrical equipment - need to filter out also devices
      bool isValid = (long)ElemId.GetCategoryValueOrNull(panel?.Category?.Id).GetValueOrDefault() == (long)BuiltInCategory.OST_ElectricalEquipment;
      // Electrical equipment without a readable, non-empty panel name is treated as a device, not
      // a panel.
      if (isValid)
      {
        string name = string.Empty;
        if (CElementParameters.tryGetValue(panel, BuiltInParameter.RBS_ELEC_PANEL_NAME, out name))
        {
          return !string.IsNullOrEmpty(name);
        }
      }

      return false;
    }

    public bool IsValidForCalculation()
    {
      // Panel not valid if the element is no longer valid
      if (!ApiElement.IsValidObject)
      {
        return false;
      }

      // Panel not valid if not supported panel type
      if (!IsSupportedPanelTypeForCalculation)
      {
        return false;
      }

      // Is panel connected to any of circuits - if not than it is main and needs Mpanel info
      if (Circuit == null)
      {
        if (!IsMainPanel)
        {
          return false;
        }
      }

      // If there are no power connections - not valid
      List<Connector> powerConns = this.PowerConnectors;
      if (powerConns == null || powerConns.Count == 0)
      {
        return false;
      }

      return true;
    }

    // Returns circuits having this panel as a source (upper level circuit).
    // Returned circuits can be spares or spaces
    public List<ElectricalSystem> Circuits(bool includeSparesAndSpaces)
    {
      // Filter whole circuits to get only outgoing circuits for this panel = this panel is located in the circuits baseequipement property
      IEnumerable<ElectricalSystem> elsys = Instance?.MEPModel?.GetAllElectricalSystems();
      List<ElectricalSystem> circuits = new List<ElectricalSystem>();
      if (elsys == null)
      {
        return circuits;
      }

      foreach (ElectricalSystem item in elsys)
      {
        // Circuits in the internal circuits category are left out unless spares and spaces are
        // asked for.
        if (includeSparesAndSpaces || item.CategoryOf64() != (long)BuiltInCategory.OST_ElectricalInternalCircuits)
        {
          // Only circuits this panel feeds are returned; the circuit that supplies the panel has
          // other base equipment.
          if (item.BaseEquipment?.Id == ElemID)
          {
            circuits.Add(item);
          }
        }
      }

      return circuits;
    }

    // Returns sub panels = panel(s) located downstream in the same circuit
    // True if the subpanels are found, otherwise - false.
    protected virtual bool GetSubPanels(out List<ElectricalPanel> subPanels)
    {
      subPanels = new List<ElectricalPanel>();
      // Spares and spaces are excluded. The same sub-panel in two circuits is added twice, since
      // nothing removes duplicates.
      foreach (ElectricalSystem item in Circuits(false))
      {
        if (!item.IsEmpty)
        {
          foreach (Autodesk.Revit.DB.Element elem in item.Elements)
          {
            // electrical panel can be part of the circuit.
            if (IsElectricalPanel(elem))
            {
              ElectricalPanel panel = new ElectricalPanel(elem);
              subPanels.Add(panel);
            }
          }
        }
      }

      if (subPanels.Count == 0)
      {
        return false;
      }

      return true;
    }

    // Returns true if electrical devices can be connected to any circuit in corresponding electrical panel, other wise returns false
    protected virtual bool GetConnectedDevicesByCircuits(out Dictionary<ElementId, List<ElectricalDevice>> deviceSetsByCircuits)
    {
      deviceSetsByCircuits = new Dictionary<ElementId, List<ElectricalDevice>>();

      // Reset to 1 at the start of each circuit of the panel, so every circuit's chain starts
      // at 1 and the counter rises on downstream steps.
      int wireRunningIndedx = 1; // Index indicating running number of device on a wire. Mainpanel -> 1 -> device #1 will get index 2 etc

      // Circuits connected to this panel
      foreach (ElectricalSystem item in Circuits(false))
      {
        if (!item.IsEmpty)
        {
          wireRunningIndedx = 1;
          Dictionary<ElementId, ElectricalDevice> devPerCircuit = new Dictionary<ElementId, ElectricalDevice>();

          // 1/Find a device which is connected with a supply wire from the mainpanel
          ElectricalDevice consumerDevice = null;
          Wire wireToDevice = null;
          foreach (Autodesk.Revit.DB.Element elem in item.Elements)
          {
            // electrical panel can be part of the circuit.
            if (IsElectricalPanel(elem))
            {
              continue;
            }

            if (elem is FamilyInstance)
            {
              FamilyInstance fi = elem as FamilyInstance;
              // The first family instance with a supply wire becomes the chain head; later matches
              // are not looked at because of the break.
              if (consumerDevice == null && IsConnectedBySupplyCable(fi, out wireToDevice))
              {
                consumerDevice = new ElectricalDevice(fi);
                consumerDevice.WireRunningIndedx = wireRunningIndedx;
                consumerDevice.Circuit = item;
                break;
              }
            }
          }

          // 2/ Add device to a set & continue downward recursive search to connect all devices with wires until no more parts can be found
          if (consumerDevice != null)
          {
            devPerCircuit.Add(consumerDevice.ApiElement.Id, consumerDevice);
            FamilyInstance downInstance = null;
            Wire downPowerWire = null;
            do
            {
              downInstance = null;
              downPowerWire = null;
              // Always steps from the last device added, so the chain follows one wire path.
              DownwardParts(devPerCircuit.Values.Last().ApiElement as FamilyInstance, wireToDevice, out downInstance, out downPowerWire);

              // Instance below?
              if (downInstance != null)
              {
                wireRunningIndedx++;
                ElectricalDevice nextPart = new ElectricalDevice(downInstance);
                nextPart.WireRunningIndedx = wireRunningIndedx;
                nextPart.Circuit = item;
                devPerCircuit.Add(downInstance.Id, nextPart);
              }

              // The loop ends when either the next instance or its wire is missing. A device
              // already in the chain would make Add throw on a duplicate key.
              wireToDevice = downPowerWire; // Parts and wires downwards
            }
            while (downInstance != null && downPowerWire != null);
          }

          // 3/ All the others (= not connected with the wires or not supporting the sizing connection)
          foreach (Autodesk.Revit.DB.Element elem in item.Elements)
          {
            if (IsElectricalPanel(elem))
            {
              continue;
            }

            if (elem is FamilyInstance && !devPerCircuit.ContainsKey(elem.Id))
            {
              ElectricalDevice noConnectionAtAllPart = new ElectricalDevice(elem as FamilyInstance);
              // -1 marks devices not reached along the wires; HasRunningIndexAlongWire is false
              // for them.
              noConnectionAtAllPart.WireRunningIndedx = -1; // No running value for this kind of part
              noConnectionAtAllPart.Circuit = item;
              devPerCircuit.Add(elem.Id, noConnectionAtAllPart);
            }
          }

          List<ElectricalDevice> consumerparts = devPerCircuit.Values.ToList();

          // Connected devices?
          if (consumerparts.Count > 0)
          {
            deviceSetsByCircuits.Add(item.Id, consumerparts);
          }
        }
      }

      if (deviceSetsByCircuits.Keys.Count == 0)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// A supply cable here is a wire with one unconnected end and a positive conductor count, i.e.
    /// a home run not ending at another element.
    /// </summary>
    protected virtual bool IsConnectedBySupplyCable(FamilyInstance fi, out Wire suuplyCable)
    {
      // Check all wires connected to connectors.
      foreach (Connector conn in fi.MEPModel.ConnectorManager.Connectors)
      {
        if (conn.ConnectorType == ConnectorType.End)
        {
          foreach (Connector reference in conn.AllRefs)
          {
            if ((long)ElemId.GetCategoryValue(reference.Owner.Category.Id) == (long)BuiltInCategory.OST_Wire)
            {
              Wire wire = reference.Owner as Wire;

              // First connector should give the conductor - is there also posibility that second does
              foreach (Connector wireConn in wire.ConnectorManager.Connectors)
              {
                // Only the first qualifying wire found is returned; the order follows the
                // connector sets.
                if (wireConn.ConnectorType == ConnectorType.End && !wireConn.IsConnected)
                {
                  int conductorParamValue = 0;
                  CElementParameters.tryGetValue(wire, CSharedParamId.ElectircalWireActualConductorInstances, out conductorParamValue);
                  if (conductorParamValue > 0)
                  {
                    suuplyCable = wire;
                    return true;
                  }
                }
              }
            }
          }
        }
      }

      suuplyCable = null;
      return false;
    }

    protected virtual bool DownwardParts(FamilyInstance currentIns, Wire upperWire, out FamilyInstance downInstance, out Wire downWire)
    {
      // Check all wires connected to connectors.
      foreach (Connector conn in currentIns.MEPModel.ConnectorManager.Connectors)
      {
        if (conn.ConnectorType == ConnectorType.End)
        {
          List<Wire> wires = WiresAtConnector(conn);
          downWire = null;
          // Only exactly two wires at the first End connector (incoming and outgoing) continue the
          // chain; any other count stops the search, so later connectors are never checked.
          if (wires.Count != 2)
          {
            downInstance = null;
            return false;
          }

          // Picks whichever of the two wires is not the one the walk arrived on.
          if (wires[0].Id != upperWire.Id)
          {
            downWire = wires[0];
          }
          else
          {
            downWire = wires[1];
          }

          // Check connectors of bottom wire whether these are connected to a device
          foreach (Connector wireConn in downWire.ConnectorManager.Connectors)
          {
            if (wireConn.ConnectorType == ConnectorType.End &&
                wireConn.IsConnected)
            {
              FamilyInstance tmpDownInstance = InstanceAtConnector(wireConn);
              // The wire end at the current device is skipped so the walk only moves downstream.
              if (tmpDownInstance != null && tmpDownInstance.Id != currentIns.Id)
              {
                downInstance = tmpDownInstance;
                return true;
              }
            }
          }
        }
      }

      downWire = null;
      downInstance = null;
      return false;
    }

    // Return wires at connector
    protected virtual List<Wire> WiresAtConnector(Connector connector)
    {
      List<Wire> wires = new List<Wire>();
      foreach (Connector conn in connector.AllRefs)
      {
        if (conn.ConnectorType == ConnectorType.End)
        {
          if (conn.Owner is Wire)
          {
            wires.Add(conn.Owner as Wire);
          }
        }
      }

      return wires;
    }

    // Return instance connected to a connector
    protected virtual FamilyInstance InstanceAtConnector(Connector connector)
    {
      foreach (Connector conn in connector.AllRefs)
      {
        // The connector's own owner is skipped; a non-FamilyInstance owner gives null from the
        // cast.
        if (conn.ConnectorType == ConnectorType.End &&
            conn.IsConnected &&
            conn.Owner.Id != connector.Owner.Id)
        {
          return conn.Owner as FamilyInstance;
        }
      }

      return null;
    }
  }
}
