#if (INTEROP)
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The route steps of the standard connection: the picked hosts are kept for the preview, the
	/// standard connection settings come from the document, and the native wizard is the normal
	/// one for a single connection or the multi-connection decorator for the multi selection modes.
	/// The run itself joins the picked segments through the modify tools' segment connect (the native
	/// wizards' route search and preview are not in this build).
	/// </summary>
	public partial class CExtSpecialConnections
	{
		/// <summary>
		/// The standard connection of the segments the user picks (or has selected): two to four ducts, pipes or
		/// conduits are joined by how they lie (directly, with an elbow, a tee, a cross or a linking segment) by the
		/// modify tools' segment connect, which the command base sets up for the application, at the first and
		/// last of the connection settings' elbow angles. The device connection, derived from this command, routes
		/// through the native route wizard, which is not in this build.
		/// </summary>
		private protected override bool performCommandTasks()
		{
			if (GetType() != typeof(CExtSpecialConnections))
			{
				return base.performCommandTasks();
			}
			List<Element> segments;
			using (var selection = new CRevSelection(m_uiDocument))
			{
				var rule = new CRevCategoryFilterRule();
				rule.addCondition(BuiltInCategory.OST_PipeCurves);
				rule.addCondition(BuiltInCategory.OST_DuctCurves);
				rule.addCondition(BuiltInCategory.OST_Conduit);
				selection.filter.addRule(rule);
				segments = selection.selectElements(true, m_cmdDefaultTxt);
			}
			if (segments == null || segments.Count < 2 || segments.Count > 4)
			{
				return false;
			}
			List<double> angles = connectionSettings.ElbowAnglesDoubleList;
			var connect = Welvidor.BelviLix.Modify.ModifyInterfaceManager.GetInstance().SegmentConnect;
			var state = connect.connectMainSegmentsInternal(connect.checkSegmentConnectStyle(segments), segments, angles[0], angles.Count > 1,
				angles[angles.Count - 1], new global::BelviLix.Modify.UI.TalroRiottings(true));
			if (state != Welvidor.BelviLix.Modify.ConnectState.Successful)
			{
				m_message = m_cmdDefaultTxt + ": the segments could not be connected (" + state + ").";
				return false;
			}
			return true;
		}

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
