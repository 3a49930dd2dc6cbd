/*
 * Wire variant of the line-drawing command. It shows the line-drawing window with a wire view
 * model built from the document and the given families, and keeps the symbol the user picked when
 * the window returns true. A family type counts as a wire line type only when it has a parameter
 * named "Wire Line Type".
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  [Transaction(TransactionMode.Manual)]
  [ARevIgnoreViewChecking(true)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [CommandId(CommandId.WireLineDrawing)]
  public partial class CExtWireLineDrawing : CExtLineDrawing
  {
    /// <summary>
    /// Set once per class by the static constructor, so every run of this command passes the same
    /// id to the window manager, and that id differs from the duct and pipe commands' ids.
    /// </summary>
    protected static string m_VmId;

    static CExtWireLineDrawing()
    {
      Guid guid = Guid.NewGuid();
      m_VmId = guid.ToString();
    }
    protected override bool showWindow(LineDrawingWindow lineDrawingWnd, List<Family> families)
    {
      var lineDrawingVM = (CRevWireLineDrawingVM)null;
      lineDrawingVM = new CRevWireLineDrawingVM(m_document, families);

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
        return typeParams.paramExists("Wire Line Type");
      }
    }
  }
}
