/*
 * Lets the user pick one or several pipes in the active view and returns the matching document
 * elements. The pick is restricted by a PipeFilter built from the given pipe system types.
 * RevitViewTypeInternal guards both methods: in an internal view it shows an error message with
 * the given caption, and the pick is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using BelviLix.Plugins.Revit.Filters;

namespace BelviLix.Plugins.Revit.Selections
{
  public class PipeSelection
  {
    private readonly UIDocument activeDocument;

    public PipeSelection(UIDocument activeDocument)
    {
      this.activeDocument = activeDocument;
    }

    public Element SelectSingle(string caption, string prompt, List<PipeSystemType> pipeSystemTypes)
    {
      if (RevitViewTypeInternal(caption))
        return null;
      try
      {
        Reference selectedRef = this.activeDocument.Selection.PickObject(ObjectType.Element, new PipeFilter(pipeSystemTypes), prompt);
        return this.activeDocument.Document.GetElement(selectedRef);
      }
      catch (OperationCanceledException)
      {
        return null;
      }
    }

    public List<Element> SelectMultiple(string caption, string prompt, List<PipeSystemType> pipeSystemTypes, out bool cancelledByUser)
    {
      // Both the internal-view case and a cancelled pick return null, so this flag is the only way
      // to tell them apart.
      cancelledByUser = false;
      if (RevitViewTypeInternal(caption))
        return null;
      try
      {
        IList<Reference> selectedRefs = this.activeDocument.Selection.PickObjects(ObjectType.Element, new PipeFilter(pipeSystemTypes), prompt);
        return selectedRefs.Select((reference) => this.activeDocument.Document.GetElement(reference)).ToList();
      }
      catch (OperationCanceledException)
      {
        cancelledByUser = true;
        return null;
      }
    }

    private bool RevitViewTypeInternal(string caption)
    {
      // Returns true when picking must be refused, so callers treat true as the signal to stop.
      if (this.activeDocument.ActiveView.ViewType != ViewType.Internal)
        return false;
      MessageBox.Show("Select the active view first and try again.", caption, MessageBoxButton.OK, MessageBoxImage.Hand);
      return true;
    }
  }
}
