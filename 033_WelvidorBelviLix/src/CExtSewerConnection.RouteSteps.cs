using System;
using System.Runtime.InteropServices;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The route steps of the sewer connection: the native standard route wizard routes the picked
	/// hosts with the drainage connection settings (elbow and branch angles) stored in the document.
	/// </summary>
	public partial class CExtSewerConnection
	{
		/// <summary>The connection is made on the hosts that were picked.</summary>
		protected override unsafe CConnectionHostArray* askHosts(CConnectionHostArray* systems)
		{
			GC.KeepAlive(this);
			return systems;
		}

		/// <summary>
		/// The drainage connection settings are those stored in the document (or the default angles);
		/// they are kept for the run.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool askSettings(CRouteSettings* settings)
		{
			if (m_connectionSettings == null)
			{
				m_connectionSettings = connectionSettings;
			}
			m_confChanged = false;
			m_settingStatus = settings != null;
			GC.KeepAlive(this);
			return m_settingStatus;
		}

		/// <summary>The sewer connection's wizard is the native standard route wizard.</summary>
		protected override unsafe CRouteWizard* createRouteWizard()
		{
			GC.KeepAlive(this);
			return (CRouteWizard*)m_scWizard;
		}

		/// <summary>
		/// The routes are the wizard's: it draws them; the command only records whether there were
		/// routes to draw and the user did not cancel.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool drawRoute(CRouteArray* routes)
		{
			m_executeStatus = routes != null && !m_cancelOperation;
			GC.KeepAlive(this);
			return m_executeStatus;
		}

		/// <summary>The settings are saved to the document when asked for; the routes are cleared.</summary>
		protected override void postOperations()
		{
			if (m_saveSettings && m_connectionSettings != null)
			{
				CRevConnectionUtils.saveConnectionToolSettings(m_document, DataStorageNames.DrainageConnectionSettings, m_connectionSettings);
			}
			clearRouteArray();
		}
	}
}
