using System;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The route steps of the pipe connection: the mains, devices and systems are picked with the
	/// selection toolbar, and the pipe connection implementation routes them; no native wizard
	/// takes part.
	/// </summary>
	public partial class CExtPipeConnection
	{
		/// <summary>The connection is made on the hosts that were picked.</summary>
		protected override unsafe CConnectionHostArray* askHosts(CConnectionHostArray* systems)
		{
			GC.KeepAlive(this);
			return systems;
		}

		/// <summary>The pipe connection has no settings dialog: the settings hold as they are.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool askSettings(CRouteSettings* settings)
		{
			m_confChanged = false;
			m_settingStatus = settings != null;
			GC.KeepAlive(this);
			return m_settingStatus;
		}

		/// <summary>The pipe connection routes through its implementation, not a native route wizard.</summary>
		protected override unsafe CRouteWizard* createRouteWizard()
		{
			GC.KeepAlive(this);
			return null;
		}

		/// <summary>Records whether there were routes to draw and the user did not cancel.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool drawRoute(CRouteArray* routes)
		{
			m_executeStatus = routes != null && !m_cancelOperation;
			GC.KeepAlive(this);
			return m_executeStatus;
		}

		/// <summary>The selection toolbar closes when the connection is done.</summary>
		protected override void postOperations()
		{
			hideToolbar();
			GC.KeepAlive(this);
		}
	}
}
