/*
 * A Revit command, run with manual transactions and regeneration, that hands its vertical crossing
 * work to a CRevVerticalCrossingImp bound to the current UI document. init creates that helper
 * only when none exists and initialises it on every call, and finishCommand lets it finish and
 * disposes it before the base class finishes.
 */
using Welvidor.BelviLix.Command;
using System;

namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  [ARevDatasetDemand(false)]
  [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
  [CommandIdAttribute(CommandId.CMD_CROSSING)]
  public unsafe partial class CExtVerticalCrossing : CExtConnectionBase
  {
    CCrossingRouteWizard* m_crossingWizard;
    CRevCrossingImp m_crossingImp = null;

    public CExtVerticalCrossing() : base()
    {
      m_cmdDefaultTxt = CRevString.localStr(65936, "Vertical Crossing");
      GC.KeepAlive(this);
    }

    protected override void init()
    {
      base.init();

      if (m_crossingImp == null)
      {
        m_crossingImp = new CRevVerticalCrossingImp(m_uiDocument);
      }
      m_crossingImp.init();
      GC.KeepAlive(this);
    }

    override private protected void finishCommand()
    {
      if (m_crossingImp != null)
      {
        m_crossingImp.finishCommand();
        if (m_crossingImp != null) m_crossingImp.Dispose();
        // Clearing the field makes the next init build a new helper rather than reuse the disposed
        // one.
        m_crossingImp = null;
      }

      base.finishCommand();
    }
  }
}
