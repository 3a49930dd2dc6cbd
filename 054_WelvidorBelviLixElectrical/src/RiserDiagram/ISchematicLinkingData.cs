namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  using RevitAPI.Element;

  /// <summary>
  /// Ids that link a drawn schematic symbol and its wire lines back to the circuit or device it
  /// shows.
  /// </summary>
  public interface ISchematicLinkingData
  {
    /// <summary>Generic model line of the two dimensional symbol</summary>
    ObjectId TwoDSymbolInstanceId { get; }

    /// <summary>Wire lines</summary>
    ObjectId WireLineInstanceId { get; }

    /// <summary>Unique id for the object</summary>
    ObjectId InstanceUniqueId { get; }

    /// <summary> Unique id of circuit or device</summary>
    ObjectId CircuitUniqueId { get; }
  }
}
