/*
 * Diagram contract: a set of figures drawn together into a Revit view.
 */
namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  using System.Collections.Generic;
  using Autodesk.Revit.DB;
  
  public interface IDiagram
  {
    IEnumerable<IDiagramFigure> Figures { get; }

    void Draw(View v);
  }
}
