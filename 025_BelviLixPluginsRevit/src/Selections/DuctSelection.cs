/*
 * Lets the user pick ducts, either several or just one, or a single bend duct, in the active view,
 * and returns the matching document elements. The picks are restricted by DuctFilter and
 * BendDuctFilter, not by this class, whose own filter methods admit any MEPCurve element and any
 * reference. In an internal view a message is shown and nothing is picked.
 */
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using BelviLix.Plugins.Revit.Filters;

namespace BelviLix.Plugins.Revit.Selections
{
  public class DuctSelection : ISelectionFilter
  {
    private UIDocument activeDocument;

    public DuctSelection(UIDocument activeDocument)
    {
      this.activeDocument = activeDocument;
    }

    public List<Element> SelectDucts(string statusBarTip, bool multiSelection = true)
    {
      List<Element> selectedDuctList = new List<Element>();
      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", "Select ducts", MessageBoxButton.OK);
      }
      else
      {
        // Starting from an empty list lets the single-pick branch reuse the same loop that turns
        // references into elements.
        IList<Reference> selectedRefs = new List<Reference>();
        try
        {
          if (multiSelection)
            selectedRefs = this.activeDocument.Selection.PickObjects(ObjectType.Element, new DuctFilter(), statusBarTip);
          else
          {
            Reference selectedRef = this.activeDocument.Selection.PickObject(ObjectType.Element, new DuctFilter(), statusBarTip);
            if (selectedRef != null)
            {
              selectedRefs.Add(selectedRef);
            }
          }
        }
        catch (OperationCanceledException)
        {
          // A cancelled pick returns an empty list, the same result as an internal view, so
          // callers cannot tell these two cases apart.
          return selectedDuctList;
        }
        foreach (Reference selectedRef in selectedRefs)
        {
          selectedDuctList.Add(this.activeDocument.Document.GetElement(selectedRef));
        }
      }
      return selectedDuctList;
    }

    public Element SelectBendDuct(string statusBarTip)
    {
      Element selectedElement = null;
      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", "Select bend duct", MessageBoxButton.OK);
      }
      else
      {
        Reference selectedRef;
        try
        {
          selectedRef = this.activeDocument.Selection.PickObject(ObjectType.Element, new BendDuctFilter(), statusBarTip);
        }
        catch (OperationCanceledException)
        {
          // On cancel, selectedElement is still null, so null is returned.
          return selectedElement;
        }
        selectedElement = this.activeDocument.Document.GetElement(selectedRef);
      }
      return selectedElement;
    }

    public bool AllowElement(Element element)
    {
      // Any MEPCurve passes this check, so it admits other curve-based MEP elements as well as
      // ducts.
      return element is MEPCurve;
    }

    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
}
