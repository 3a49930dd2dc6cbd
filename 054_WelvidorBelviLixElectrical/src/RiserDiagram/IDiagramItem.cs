/*
 * Tree node of a diagram, linking its parent, its sub-items, a referenced element and a schematic
 * orientation.
 */
namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  using System.Collections.Generic;
  using Common.Element;

  public interface IDiagramItem
  {
    IEnumerable<IDiagramItem> SubItems { get; }
    bool HasSubItems { get; }
    IDiagramItem ParentItem { get; }
    IElementBased ElementReference { get; }
    SchematicOrientation Orientation { get; }
  }
}
