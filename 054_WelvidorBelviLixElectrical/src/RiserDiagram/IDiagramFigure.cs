/*
 * Figure contract: an item tree under one root that takes extra slots from settings and a
 * draw-direction transform, then draws into a view.
 */
namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  using System.Collections.Generic;

  using Autodesk.Revit.DB;

  public interface IDiagramFigure
  {
    IEnumerable<IDiagramItem> Items { get; }
    IDiagramItem RootItem { get; }

    bool BoundingBoxDown(IDiagramItem rootItem, BoundingBoxUV bb);
    void AddExtraSlots(Settings defaultSettings);
    void SetDrawDirection(Transform drawDirectionTransformation);
    void Draw(View v);
  }
}
