namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
  
  /// <summary>
  /// ElectricalNetwork Parameter Operation
  /// </summary>
  public enum ElecNWParamOperation 
  {
    /// <summary>
    /// All  operations
    /// </summary>
    All = 0,
    /// <summary>
    /// Export operation
    /// </summary>
    Export,
    /// <summary>
    /// Import operation
    /// </summary>
    Import,
  }
}
