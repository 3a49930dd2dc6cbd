namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
  
  /// <summary>
  /// ElectricalNetwork Parameter Group
  /// </summary>
  public enum ElecNWParamGroup 
  {
    /// <summary>
    /// None
    /// </summary>
    None,
    /// <summary>
    /// Panel
    /// </summary>
    Panel,
    /// <summary>
    /// Circuit
    /// </summary>
    Circuit,
    /// <summary>
    /// Cable
    /// </summary>
    Cable,
    /// <summary>
    /// Protection device
    /// </summary>
    Protection,
    /// <summary>
    /// Transformer
    /// </summary>
    Transformer,
    /// <summary>
    /// Switchboard
    /// </summary>
    SwitchBoard
  }
}
