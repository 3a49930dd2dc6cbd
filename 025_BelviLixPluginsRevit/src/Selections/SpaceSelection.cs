/*
 * Lets the user pick one or several spaces in the active view and returns the matching document
 * elements. The pick is restricted by a SpaceFilter built from the allowed room shapes, which
 * default to SupportedRoomShapes.RoomSpace. In an internal view an error message with the given
 * caption is shown, and no pick is made.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Selections
{
  public class SpaceSelection
  {
    private readonly UIDocument activeDocument;

    public SpaceSelection(UIDocument activeDocument)
    {
      this.activeDocument = activeDocument;
    }

    public Element SelectSingle(string caption, string prompt, SupportedRoomShapes allowedRoomShapes = SupportedRoomShapes.RoomSpace)
    {
      Element selectedElement = null;
      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        try
        {
          Reference selectedRef = this.activeDocument.Selection.PickObject(ObjectType.Element, new SpaceFilter(allowedRoomShapes), prompt);
          selectedElement = this.activeDocument.Document.GetElement(selectedRef);
        }
        catch (OperationCanceledException)
        {
          // A cancelled pick returns null, the same as the internal-view case, so callers cannot
          // tell the two apart.
          return selectedElement;
        }
      }
      return selectedElement;
    }

    public List<Element> SelectMultiple(string caption, string prompt, SupportedRoomShapes allowedRoomShapes = SupportedRoomShapes.RoomSpace)
    {
      List<Element> selectedElements = new List<Element>();

      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        try
        {
          IList<Reference> selectedRefs = this.activeDocument.Selection.PickObjects(ObjectType.Element, new SpaceFilter(allowedRoomShapes), prompt);
          foreach (Reference selectedRef in selectedRefs)
          {
            selectedElements.Add(this.activeDocument.Document.GetElement(selectedRef));
          }
        }
        catch (OperationCanceledException)
        {
          // A cancelled pick returns the list still empty, because the adding loop runs only after
          // a completed pick. An internal view also yields an empty list.
          return selectedElements;
        }
      }
      return selectedElements;
    }
  }
}
