/*
 * Abstract base for connection-wizard commands, declaring hooks for picking hosts, asking for
 * route settings, building the route wizard, drawing routes and follow-up work. The constructor
 * sets a default title id and text, which derived commands may replace. Clearing routes goes to
 * the native module with the stored wizard pointer.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	public abstract class CExtConnectionBase : CExtBaseCommand
	{
		protected bool m_executeStatus;

		protected bool m_settingStatus;

		protected bool m_confChanged;

		protected bool m_forceInit;

		protected bool m_saveSettings;

		protected int m_cmdLngId;

		protected string m_cmdDefaultTxt;

		protected bool m_cancelOperation;

		/// <summary>
		/// Starts null in the constructor and is passed unchanged to NativeModule.clearRoutes by
		/// clearRouteArray.
		/// </summary>
		private unsafe CRouteWizard* m_wizard;

		protected abstract unsafe CConnectionHostArray* askHosts(CConnectionHostArray* systems);

		[return: MarshalAs(UnmanagedType.U1)]
		protected abstract unsafe bool askSettings(CRouteSettings* settings);

		protected abstract unsafe CRouteWizard* createRouteWizard();

		[return: MarshalAs(UnmanagedType.U1)]
		protected abstract unsafe bool drawRoute(CRouteArray* routes);

		protected abstract void postOperations();

		public unsafe CExtConnectionBase()
		{
			m_wizard = null;
			m_cmdLngId = NativeModule.connectionWizardTextId;
			m_cmdDefaultTxt = "Connection wizard";
		}

		protected virtual void init()
		{
		}

		protected virtual unsafe void clearRouteArray()
		{
			NativeModule.clearRoutes(m_wizard);
			GC.KeepAlive(this);
		}
	}
}
