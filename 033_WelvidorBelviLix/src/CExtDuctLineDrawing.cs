/*
 * Duct variant of the line-drawing command. It shows the line-drawing window with a duct view
 * model built from the document and the given families, and keeps the symbol the user picked when
 * the window returns true. A family type counts as a duct line type only when it has a parameter
 * named "Duct Line Type".
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Command;
using Welvidor.RevitCommonUtils;
using System;

namespace Welvidor.BelviLix
{
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [CommandId(CommandId.DuctLineDrawing)]
  [ARevDatasetDemand(false)]
  [ARevIgnoreViewChecking(true)]
  public partial class CExtDuctLineDrawing : CExtLineDrawing
  {
    /// <summary>
    /// Set once per class by the static constructor, so every run of this command passes the same
    /// id to the window manager, and that id differs from the pipe and wire commands' ids.
    /// </summary>
    protected static string m_VmId;

    static CExtDuctLineDrawing()
    {
      Guid guid = Guid.NewGuid();
      m_VmId = guid.ToString();
    }

    protected override bool showWindow(LineDrawingWindow lineDrawingWnd, List<Family> families)
    {
      var lineDrawingVM = (CRevDuctLineDrawingVM)null;
      lineDrawingVM = new CRevDuctLineDrawingVM(m_document, families);

      var dialogResult = WindowManager.Instance.ShowWindow(lineDrawingWnd, lineDrawingVM, m_VmId, true);
      // On a false result m_selectedFamilySymbol keeps whatever it held before.
      if (dialogResult)
      {
        m_selectedFamilySymbol = lineDrawingVM.selectedFamilySymbol;
      }
      GC.KeepAlive(this);
      return dialogResult;
    }

    protected override bool isSupportedLineType(FamilySymbol fs)
    {
      // The using block disposes the parameter wrapper even when paramExists throws.
      using (var typeParams = new CElementParameters(fs))
      {
        return typeParams.paramExists("Duct Line Type");
      }
    }
  }
}
