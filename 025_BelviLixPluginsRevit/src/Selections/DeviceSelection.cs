/*
 * Lets the user pick one or several elements in the active view, using whatever selection filter
 * the caller supplies, and returns the matching document elements. The class is itself a filter
 * that admits every element and every reference, so an instance can be passed in for an
 * unrestricted pick. Both methods refuse to pick while the active view is an internal view and
 * show a message instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.Selections
{
  public class DeviceSelection : ISelectionFilter
  {
    private readonly UIDocument activeDocument;

    public DeviceSelection(UIDocument activeDocument)
    {
      this.activeDocument = activeDocument;
    }

    public Element SelectDevice(string statusBarTip, ISelectionFilter selectionFilter, out bool cancelled)
    {
      // Both a cancelled pick and the internal-view case return null, so this flag is what
      // separates them.
      cancelled = false;
      Element selectedElement = null;
      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", "Select device", MessageBoxButton.OK);
      }
      else
      {
        Reference selectedRef;
        try
        {
          selectedRef = this.activeDocument.Selection.PickObject(ObjectType.Element, selectionFilter, statusBarTip);
        }
        catch (OperationCanceledException)
        {
          cancelled = true;
          return null;
        }
        selectedElement = this.activeDocument.Document.GetElement(selectedRef);
      }
      return selectedElement;
    }

    public List<Element> SelectDevices(string statusBarTip, ISelectionFilter selectionFilter)
    {
      List<Element> selectedDeviceList = new List<Element>();
      if (this.activeDocument.ActiveView.ViewType == ViewType.Internal)
      {
        MessageBox.Show("Select the active view first and try again.", "Select devices", MessageBoxButton.OK);
      }
      else
      {
        IList<Reference> selectedRefs;
        try
        {
          selectedRefs = this.activeDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, statusBarTip);
        }
        catch (OperationCanceledException)
        {
          // A cancelled pick returns null, while the internal-view case returns an empty list, so
          // callers can tell the two apart by checking for null.
          return null;
        }
        selectedDeviceList.AddRange(selectedRefs.Select((objRef) => this.activeDocument.Document.GetElement(objRef)));
      }
      return selectedDeviceList;
    }

    public bool AllowElement(Element element)
    {
      return true;
    }

    public bool AllowReference(Reference refer, XYZ point)
    {
      return true;
    }
  }
}
