namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  public enum TypeOfELVSchematic
  {
    /// <summary>
    /// Minus one marks a diagram that is not ELV; ELV kinds start at one.
    /// </summary>
    NotELVSchematic = -1,
    OnlyHosts = 1,
    HostsAndAllDevices,
    HostsAndFirstAndLastDevice,
    HostsAndEachObjectType,
    // The names the riser diagram command (051) uses.
    Panels = OnlyHosts,
    PanelsAndDevices = HostsAndAllDevices,
    PanelsAndFirstAndLastDevices = HostsAndFirstAndLastDevice,
    PanelsAndEachObjectType = HostsAndEachObjectType,
    // The riser diagram update (051): the kind that shows each object type and its number of devices.
    Installation_ProcessDiagram = HostsAndEachObjectType,
  }
}
