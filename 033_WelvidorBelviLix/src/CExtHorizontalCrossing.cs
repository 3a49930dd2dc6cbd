/*
 * Horizontal-crossing command built on the connection base. It sets its localized default text,
 * and each init runs the base init, then initializes a CRevHorizontalCrossingImp, creating one if
 * none is held. finishCommand finishes and disposes that implementation before the base finishes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using System;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// External command of horizontal crossing command.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [CommandId(CommandId.HorizontalCrossing)]
  public partial class CExtHorizontalCrossing : CExtConnectionBase
  {
    unsafe private CCrossingRouteWizard* m_crossingWizard;
    private CRevCrossingImp m_crossingImp;

    public CExtHorizontalCrossing()
    {
      m_cmdDefaultTxt = CRevString.localStr(65902, "Horizontal Crossing");
      GC.KeepAlive(this);
    }

    protected override void init()
    {
      base.init();

      // Created only when absent, so repeated init calls without finishCommand in between reuse
      // one implementation, though init runs on it every time.
      if (null == m_crossingImp)
      {
        m_crossingImp = new CRevHorizontalCrossingImp(m_uiDocument);
      }

      m_crossingImp.init();
      GC.KeepAlive(this);
    }

    private protected override void finishCommand()
    {
      if (null != m_crossingImp)
      {
        m_crossingImp.finishCommand();
        ((IDisposable)m_crossingImp)?.Dispose();
        // Cleared after disposal so the next init builds a fresh implementation instead of reusing
        // a disposed one.
        m_crossingImp = null;
      }
      base.finishCommand();
    }
  }
}
