/*
 * Asks the user to pick an existing element and turns its reference offset into an elevation
 * offset, optionally with a modeless toolbar for top, center, bottom or "equal" top/bottom
 * alignment. RequestAlignment runs the pick in a loop. A click on any alignment button sets
 * selModeChange and sends Escape to Revit to interrupt the pending pick; if the pick then fails,
 * the set flag makes the loop run again with the newly pressed button's alignment. The close
 * button also sends Escape but clears the flag, so the loop ends. A picked offset is then shifted
 * by the difference between the reference level and the element's level or the view's level,
 * except for direct shapes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Windows;
using System.Windows.Input;

namespace Welvidor.BelviLix.Features.Common
{
  public class AlignmentOffsetManager
  {
    /// <summary>
    /// Button ids shared by ShowAlignmentToolbar, which creates the buttons, and RequestAlignment,
    /// which reads their StaticState.
    /// </summary>
    private const int TOPBTN = 1;
    private const int CENTERBTN = 2;
    private const int BOTTOMBTN = 3;
    private const int EQUALTOPBTN = 4;
    private const int EQUALBOTTOMBTN = 5;
    private const int CLOSEBTN = 6;
    /// <summary>
    /// Cleared at the start of each loop pass, set by OnSelectionModeChange and cleared by
    /// OnUserClose; it is the do-while condition in RequestAlignment.
    /// </summary>
    private bool selModeChange = false;
    private Autodesk.Revit.UI.UIDocument uiDoc;

    public AlignmentOffsetManager(UIDocument doc, Level refLevel)
    {
      this.uiDoc = doc;
      this.ReferenceLevel = refLevel;
      this.ShowToolbar = true;
    }

    public AlignmentOffsetManager(UIDocument doc, Level refLevel, bool showToolbar)
    {
      this.uiDoc = doc;
      this.ReferenceLevel = refLevel;
      this.ShowToolbar = showToolbar;
    }

    public bool HasOffsetSelected { get; private set; }

    public Level ReferenceLevel { get; set; }

    public bool ShowToolbar { get; private set; }

    public bool MatchJustification { get; private set; }

    /// <summary>
    /// The ref alignment arrives as the toolbar's preselected choice and leaves as the alignment
    /// last used for picking; offs starts at 0 and only changes through the pick and the level
    /// correction below.
    /// </summary>
    public double RequestAlignment(ref AlignmentTarget alignment)
    {
      ToolWindow toolWnd = null;
      CRevToolBarVM toolVM = null;
      this.HasOffsetSelected = false;
      if (this.ShowToolbar)
        this.ShowAlignmentToolbar(out toolWnd, out toolVM, alignment);
      CRevSelection sel = new CRevSelection(this.uiDoc);
      sel.statusBarTip = CRevString.localStr(69212, "Select an alignment object or press ESC to fill the elevation you prefer.");
      Element selElem = null;
      double offs = 0.0;
      do
      {
        this.selModeChange = false;
        this.MatchJustification = false;
        if (this.ShowToolbar)
        {
          // Only the first pressed button in this order counts; the two "equal" buttons map to top
          // or bottom and also set MatchJustification.
          if (toolVM.ButtonById(TOPBTN).StaticState)
            alignment = AlignmentTarget.TOP_ALIGNMENT;
          else if (toolVM.ButtonById(CENTERBTN).StaticState)
            alignment = AlignmentTarget.CENTER_ALIGNMENT;
          else if (toolVM.ButtonById(BOTTOMBTN).StaticState)
            alignment = AlignmentTarget.BOTTOM_ALIGNMENT;
          else if (toolVM.ButtonById(EQUALTOPBTN).StaticState)
          {
            alignment = AlignmentTarget.TOP_ALIGNMENT;
            this.MatchJustification = true;
          }
          else if (toolVM.ButtonById(EQUALBOTTOMBTN).StaticState)
          {
            alignment = AlignmentTarget.BOTTOM_ALIGNMENT;
            this.MatchJustification = true;
          }
        }
        // TOP maps to TX_BOTTOM_TO_BOTTOM, BOTTOM to TX_TOP_TO_TOP, and every other value to
        // TX_MIDDLE_TO_MIDDLE.
        CRevAlignment revitAlignment = alignment == AlignmentTarget.TOP_ALIGNMENT ? CRevAlignment.TX_BOTTOM_TO_BOTTOM : (alignment == AlignmentTarget.BOTTOM_ALIGNMENT ? CRevAlignment.TX_TOP_TO_TOP : CRevAlignment.TX_MIDDLE_TO_MIDDLE);
        // A successful pick leaves the loop at once, whatever selModeChange holds.
        if (CRevUtil.takeReferenceOffsetFromExistingElement(sel, revitAlignment, ref offs, ref selElem))
        {
          this.HasOffsetSelected = true;
          break;
        }
      }
      while (this.selModeChange);
      if (toolWnd != null)
        toolWnd.Close();
      if (selElem == null)
        return offs;
      CRevElement element = new CRevElement(selElem);
      if (element != null && element.isDirectShape())
        return offs;
      // Example: reference level at 3000 mm and the element's level at 0 mm give diff = 3000, so a
      // picked offset of 3500 is returned as 500.
      double levelHeigth = UnitUtils.ConvertFromInternalUnits(this.ReferenceLevel.ProjectElevation, UnitTypeId.Millimeters);
      double diff = 0.0;
      Level elemLevel = null;
      // 3D, section and elevation views take the element's own level; other views take the active
      // view's GenLevel. With no level found, the offset is returned uncorrected.
      if (this.uiDoc.Document.ActiveView.ViewType == ViewType.ThreeD || this.uiDoc.Document.ActiveView.ViewType == ViewType.Section || this.uiDoc.Document.ActiveView.ViewType == ViewType.Elevation)
        elemLevel = element.level;
      else
        elemLevel = this.uiDoc.Document.ActiveView.GenLevel;
      if (elemLevel != (Level) null)
      {
        diff = levelHeigth - UnitUtils.ConvertFromInternalUnits(elemLevel.ProjectElevation, UnitTypeId.Millimeters);
        offs -= diff;
      }
      return offs;
    }

    private void ShowAlignmentToolbar(
      out ToolWindow toolWnd,
      out CRevToolBarVM toolVm,
      AlignmentTarget defAlignent)
    {
      toolWnd = new ToolWindow();
      // Places the toolbar at the top-left corner of the active view's window.
      UIView revitView = CRevView.activeView(this.uiDoc.Document).uiView(this.uiDoc);
      Rectangle rect = revitView.GetWindowRectangle();
      ((Window) toolWnd).Top = (double) rect.Top;
      ((Window) toolWnd).Left = (double) rect.Left;
      toolVm = new CRevToolBarVM(CRevString.localStr(65934, "Alignment"), "AlignmentWithJustificationTemplate");
      // All five alignment buttons share this command, so any click restarts the pick the same
      // way; the alignment applied is read from StaticState on the next loop pass.
      RelayCommand selectionModeCommand = new RelayCommand((Action<object>) (param => this.OnSelectionModeChange()), (Func<object, bool>) null);
      RelayCommand closeButtonCommand = new RelayCommand((Action<object>) (param => this.OnUserClose()), (Func<object, bool>) null);
      toolVm.AddButton(new CRevToolBarButtonVM(TOPBTN, (ICommand) selectionModeCommand));
      toolVm.AddButton(new CRevToolBarButtonVM(CENTERBTN, (ICommand) selectionModeCommand));
      toolVm.AddButton(new CRevToolBarButtonVM(BOTTOMBTN, (ICommand) selectionModeCommand));
      toolVm.AddButton(new CRevToolBarButtonVM(EQUALTOPBTN, (ICommand) selectionModeCommand));
      toolVm.AddButton(new CRevToolBarButtonVM(EQUALBOTTOMBTN, (ICommand) selectionModeCommand));
      toolVm.CloseButton = new CRevToolBarButtonVM(CLOSEBTN, (ICommand) closeButtonCommand);
      // Any value other than TOP or CENTER preselects the bottom button.
      if (defAlignent == AlignmentTarget.TOP_ALIGNMENT)
        toolVm.ButtonById(TOPBTN).StaticState = true;
      else if (defAlignent == AlignmentTarget.CENTER_ALIGNMENT)
        toolVm.ButtonById(CENTERBTN).StaticState = true;
      else
        toolVm.ButtonById(BOTTOMBTN).StaticState = true;
      WindowManager.Instance.ShowModelessWindow((Window) toolWnd, (object) toolVm);
    }

    private void OnSelectionModeChange()
    {
      this.selModeChange = true;
      // Focus goes back to Revit because the click moved it to the modeless toolbar.
      CRevUtil.sendEscToRevit();
      CRevUtil.setFocusToRevit();
    }

    private void OnUserClose()
    {
      // With the flag cleared, the loop in RequestAlignment stops once Escape ends the pick.
      this.selModeChange = false;
      CRevUtil.sendEscToRevit();
    }
  }
}
