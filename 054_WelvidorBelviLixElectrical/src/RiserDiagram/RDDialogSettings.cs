namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  /// <summary>Settings for 'Riser diagram settings' window</summary>
  public enum RDDialogSettings
  {
    /// <summary>Is ELV diagram</summary>
    IsELVDiagram,

    /// <summary>Selected panels for riser diagram</summary>
    SelectedPanels,

    /// <summary>Selected floor line type for riser diagram</summary>
    SelectedFloorLineTypeUId,

    /// <summary>Selected Wire type for riser diagram 2D symbol</summary>
    SelectedWireTypeUId,

    /// <summary>Selected schematic type for riser diagram</summary>
    SelectedSchematicType,

    /// <summary>Selected direction id</summary>
    SelectedDirectionId,
    
    /// <summary>Maintain base direction checked status</summary>
    MaintainBaseDirectionCheckedStatus,

    /// <summary>Seperate panels by floor checked status</summary>
    SeperatePanelsByFloorCheckedStatus,

    /// <summary>Draw floor lines checked status</summary>
    DrawFloorLineCheckedStatus,

    /// <summary>Show number of devices checked status</summary>
    ShowNumberOfDevicesCheckedStatus,

    /// <summary>Update device groups checked status</summary>
    UpdateDeviceGroupsCheckedStatus,

    /// <summary>Draw return wires for circuits checked status</summary>
    DrawReturnWiresForCircuitsCheckedStatus,

    /// <summary>Distance W1</summary>
    DistanceW1,

    /// <summary>Distance W2</summary>
    DistanceW2,

    /// <summary>Distance H1</summary>
    DistanceH1,

    /// <summary>Distance H2</summary>
    DistanceH2,

    /// <summary>Distance H3</summary>
    DistanceH3,

    /// <summary>Specifies if circuit should be split to partial circuits </summary>
    SplitToPartialCircuits,

    /// <summary>Specifies max number of devices that can be placed on one circuit schematic line </summary>
    MaxNmbOfDevicesPerCircuit,

    // The keys the riser diagram command stores its dialog's choices under (by name).
    SelectedPanelIds,
    ELVSelectedPanels,
    FloorLine,
    WireType,
    ELVSchematicType,
    DirectionOption,
    MaintainBaseDirection,
    SeperatePanelsByFloor,
    DrawFloorLine,
    ShowNumberOfDevices,
    GroupUpdateOnInsert,
    DrawReturnWires,
    MaxNumberOfDevices
  };
}
