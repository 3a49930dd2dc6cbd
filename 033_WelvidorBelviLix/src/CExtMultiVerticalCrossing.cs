/*
 * Multi vertical crossing command, built like the horizontal one: a CRevMultiVerticalCrossingImp
 * is created while the field is null and reinitialized by each init. finishCommand calls its
 * finish, disposes it and nulls the field before the base finish runs, so the next init creates a
 * new one.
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
	[CommandId(CommandId.MultiVerticalCrossing)]
	[Transaction(TransactionMode.Manual)]
	public partial class CExtMultiVerticalCrossing : CExtConnectionBase
	{
		private unsafe CCrossingRouteWizard* m_crossingWizard;

		private CRevCrossingImp m_crossingImp;

		public CExtMultiVerticalCrossing()
		{
			m_cmdDefaultTxt = CRevString.localStr(65940, "Multi Vertical Crossing");
			GC.KeepAlive(this);
		}

		protected override void init()
		{
			base.init();
			if (m_crossingImp == null)
			{
				m_crossingImp = new CRevMultiVerticalCrossingImp(m_uiDocument);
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
