using System;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The route steps of the crossing: the native crossing wizard finds the crossing routes on the
	/// picked hosts and draws them; the command hands it the hosts and settings and clears after it.
	/// </summary>
	public partial class CExtMultiHorizontalCrossing
	{
		/// <summary>The crossing is made on the hosts that were picked; the wizard asks for no others.</summary>
		protected override unsafe CConnectionHostArray* askHosts(CConnectionHostArray* systems)
		{
			GC.KeepAlive(this);
			return systems;
		}

		/// <summary>The crossing has no settings dialog of its own: the wizard's settings hold as they are.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool askSettings(CRouteSettings* settings)
		{
			m_confChanged = false;
			m_settingStatus = settings != null;
			GC.KeepAlive(this);
			return m_settingStatus;
		}

		/// <summary>The crossing wizard is a route wizard of the native core.</summary>
		protected override unsafe CRouteWizard* createRouteWizard()
		{
			GC.KeepAlive(this);
			return (CRouteWizard*)m_crossingWizard;
		}

		/// <summary>
		/// The routes are the crossing wizard's: it draws them; the command only records whether
		/// there were routes to draw and the user did not cancel.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool drawRoute(CRouteArray* routes)
		{
			m_executeStatus = routes != null && !m_cancelOperation;
			GC.KeepAlive(this);
			return m_executeStatus;
		}

		/// <summary>The wizard's routes are cleared once they are drawn.</summary>
		protected override void postOperations()
		{
			clearRouteArray();
		}
	}
}
