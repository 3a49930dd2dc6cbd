/*
 * Abstract base shared by the duct, pipe and wire line-drawing commands. It holds the symbol
 * picked in the dialog and the masking flag, and declares hooks for showing the window, testing a
 * type and loading the line family. The attribute restricts the command to the listed view types.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
  [Journaling(JournalingMode.NoCommandData)]
  [Transaction(TransactionMode.Manual)]
  [ARevDatasetDemand(false)]
  [ARevValidViewType(
      ViewType.FloorPlan,
      ViewType.CeilingPlan,
      ViewType.EngineeringPlan,
      ViewType.AreaPlan,
      ViewType.Elevation,
      ViewType.Section,
      ViewType.DraftingView,
      ViewType.Legend,
      ViewType.Detail
  )]
  public abstract class CExtLineDrawing : CExtBaseCommand
  {
    /// <summary>
    /// Written by showWindow only when the dialog returns true.
    /// </summary>
    protected FamilySymbol m_selectedFamilySymbol;
    protected bool m_useMasking;

    protected abstract bool showWindow(LineDrawingWindow lineDrawingWnd, List<Family> families);
    protected abstract bool isSupportedLineType(FamilySymbol fs);
    protected abstract Family loadLineFamilyFromDisk();
  }
}
