namespace Welvidor.BelviLix.Electrical.Element
{

  /// <summary>
  /// Specifies the insulation type of the Conductor.
  /// </summary>
  public enum InsulationIdentifiers
  {
    ///<summary>XLPE.</summary>
    Xlpe = 1,
    ///<summary>PVC.</summary>
    Pvc = 2,
    ///<summary>Halogen free 70C.</summary>
    HalogenFree70C = 3,
    ///<summary>Halogen free 90C.</summary>
    HalogenFree90C = 4,
    ///<summary>Rubber 70C.</summary>
    Rubber70C = 5,
    ///<summary>Rubber 85C.</summary>
    Rubber85C = 6,
  }
}
