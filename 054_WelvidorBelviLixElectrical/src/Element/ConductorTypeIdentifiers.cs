namespace Welvidor.BelviLix.Electrical.Element
{
  using System;

  /// <summary>
  /// Specifies Wire conductor type.
  /// </summary>
  public enum ConductorTypeIdentifiers
  {
    ///<summary>Single rigid or Stranded.</summary>
    SingleCore = 1,
    ///<summary>Multi-Core.</summary>
    MultiCore = 2,
    ///<summary>Insulated Conductor.</summary>
    Insulated = 3,
    ///<summary>Included PE wire.</summary>
    IncludedPE = 4,
    ///<summary>Separated PE wire.</summary>
    SeparatedPE = 5,
  };
}
