#if (INTEROP)
using System;
using System.Runtime.InteropServices;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The route steps of the standard connection: the picked hosts are kept for the preview, the
	/// standard connection settings come from the document, and the native wizard is the normal
	/// one for a single connection or the multi-connection decorator for the multi selection modes.
	/// </summary>
	public partial class CExtSpecialConnections
	{
		/// <summary>The picked hosts are kept: the preview and its categories are taken from them.</summary>
		protected override unsafe CConnectionHostArray* askHosts(CConnectionHostArray* systems)
		{
			m_hostArray = systems;
			GC.KeepAlive(this);
			return m_hostArray;
		}

		/// <summary>
		/// The standard connection settings are those stored in the document (or the default
		/// angles); they are kept for the run.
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

		/// <summary>Selection mode 0 is the single connection; the others connect several hosts.</summary>
		protected override unsafe CRouteWizard* createRouteWizard()
		{
			m_scWizard = sm_lastUsedSelMode == 0 ? m_normalWizard : (CStandardRouteWizard*)m_multiWizard;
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
				CRevConnectionUtils.saveConnectionToolSettings(m_document, DataStorageNames.StandardConnectionSettings, m_connectionSettings);
			}
			clearRouteArray();
		}
	}
}
#endif
