/*
 * Multi horizontal crossing command on the connection base, doing its work through a crossing
 * implementation bound to the UI document. init builds that implementation on first use and
 * reinitializes it on every call. finishCommand finishes and disposes it, then clears the field so
 * a later init starts fresh, and runs the base finish last.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Regeneration(RegenerationOption.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(false)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.MultiHorizontalCrossing)]
	public partial class CExtMultiHorizontalCrossing : CExtConnectionBase
	{
		private unsafe CCrossingRouteWizard* m_crossingWizard;

		private CRevCrossingImp m_crossingImp;

		public CExtMultiHorizontalCrossing()
		{
			m_cmdDefaultTxt = CRevString.localStr(65938, "Multi Horizontal Crossing");
			GC.KeepAlive(this);
		}

		protected override void init()
		{
			base.init();
			if (m_crossingImp == null)
			{
				m_crossingImp = new CRevMultiHorizontalCrossingImp(m_uiDocument);
			}
			m_crossingImp.init();
			GC.KeepAlive(this);
		}

		private protected override void finishCommand()
		{
			if (m_crossingImp != null)
			{
				m_crossingImp.finishCommand();
				((IDisposable)m_crossingImp)?.Dispose();
				m_crossingImp = null;
			}
			base.finishCommand();
		}
	}
}
