/*
 * Applies a one-colour override to each element in the constructor, recording that element's
 * previous settings by id. Dispose writes those settings back and empties the record, so a second
 * Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  using View = Autodesk.Revit.DB.View;

  /// <summary>
  /// Shows elements in a colour in a view until disposed; disposing puts back the overrides the
  /// elements had. Setting and restoring need an open transaction.
  /// </summary>
  public class ElementsTemporaryGraphicOverride : IDisposable
  {
    private readonly View view;
    private readonly Dictionary<ElementId, OverrideGraphicSettings> previous = new Dictionary<ElementId, OverrideGraphicSettings>();

    public ElementsTemporaryGraphicOverride(OverrideType type, Color color, View view, List<Autodesk.Revit.DB.Element> elements)
    {
      this.view = view;
      // Null entries are skipped.
      foreach (Autodesk.Revit.DB.Element element in elements.Where(e => e != null))
      {
        previous[element.Id] = view.GetElementOverrides(element.Id);
        // A fresh settings object replaces the element's whole override while it is active, so
        // other overrides the element had stay hidden until Dispose.
        var settings = new OverrideGraphicSettings();
        // Any type other than SurfaceColor colours the projection lines.
        if (type == OverrideType.SurfaceColor)
        {
          settings.SetSurfaceForegroundPatternColor(color);
        }
        else
        {
          settings.SetProjectionLineColor(color);
        }
        view.SetElementOverrides(element.Id, settings);
      }
    }

    public ElementsTemporaryGraphicOverride(OverrideType type, Color color, View view, Autodesk.Revit.DB.Element element)
      : this(type, color, view, new List<Autodesk.Revit.DB.Element> { element })
    {
    }

    public void Dispose()
    {
      foreach (KeyValuePair<ElementId, OverrideGraphicSettings> item in previous)
      {
        view.SetElementOverrides(item.Key, item.Value);
      }
      previous.Clear();
    }
  }
}
