namespace Welvidor.BelviLix.Electrical.Element
{

  /// <summary>
  /// Specifies the material of the conductor core.
  /// </summary>
  public enum CoreMaterialIdentifiers
  {
    ///<summary>Aluminum.</summary>
    Aluminium = 1,
    ///<summary>Copper.</summary>
    Copper = 2,
  }
}
