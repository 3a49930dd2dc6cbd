namespace Welvidor.BelviLix.Electrical.Element
{
  /// <summary>
  /// Wire conductor properties interface.
  /// </summary>
  public interface IWireConductorProperties
  {

    /// <summary>PE Conductor Material.</summary>
    CoreMaterialIdentifiers PEConductorCore { get; set; }

    /// <summary>Phase Conductor Material.</summary>
    CoreMaterialIdentifiers PhaseConductorCore { get; set; }

    /// <summary>Neutral Conductor Material.</summary>
    CoreMaterialIdentifiers NeutralConductorCore { get; set; }

    /// <summary>PE Conductor Type.</summary>
    ConductorTypeIdentifiers PEConductorType { get; set; }

    /// <summary>Phase Conductor Type.</summary>
    ConductorTypeIdentifiers LiveConductorType { get; set; }

    /// <summary>Conductors Insulation.</summary>
    InsulationIdentifiers Insulation { get; set; }

    /// <summary>Insulation Type.</summary>
    string InsulationName { get; }

    /// <summary>Phase Conductor Material.</summary>
    string PhaseMaterialName { get; }

    /// <summary>PE Conductor Material.</summary>
    string PEMaterialName { get; }

    /// <summary>Neutral Conductor Material.</summary>
    string NeutralMaterialName { get; }

    /// <summary>Returns the value of given property.</summary>
    /// <param name="propName">Property name.</param>
    /// <returns> Return the value of given property as a string.</returns>
    string PropertyValueOf(string propName);
  }
}
