using System.Resources;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
	/// <summary>
	/// This command overrides only telemetry and returns whatever the base field holds.
	/// </summary>
	public class CalculateSHCommand : SHBaseCommand
	{

		public CalculateSHCommand()
		{
			
		}
		
		/// <summary>The stress calculation of a picked support (or the one selected), in the calculation dialog.</summary>
		public override bool execute()
		{
			return SHCalculation.Run(false, ref m_telemetryInfo);
		}

		public override TelemetryBaseInfo getTelemetryStr()
		{
			return m_telemetryInfo;
		}

	}

	/// <summary>
	/// Same shape as CalculateSHCommand: only telemetry is overridden.
	/// </summary>
	public class CloudCalculateSHCommand : SHBaseCommand
	{
		

		public CloudCalculateSHCommand()
		{
			
		}
		
		/// <summary>The cloud stress calculation of a picked support (or the one selected).</summary>
		public override bool execute()
		{
			return SHCalculation.Run(true, ref m_telemetryInfo);
		}

		public override TelemetryBaseInfo getTelemetryStr()
        {
			return m_telemetryInfo;
		}

	}

	/// <summary>The flow both calculation commands share: pick the support, then the dialog.</summary>
	internal static class SHCalculation
	{
		public static bool Run(bool cloud, ref TelemetryBaseInfo telemetry)
		{
			SHCommonSettings.setCurrentCulture();
			bool ok = false;
			SHInstance sh = null;
			Point3D pt = new Point3D();
			if (ZalveZo.SHInstallLogic.PickSHInstance(ref sh, true, ref pt) && sh != null)
			{
				var director = new BelviLix.Plugins.SH.UI.CalculateStressDirector();
				System.IntPtr hwnd = AlveVia.SHInteractionManager.GetInstance().RevitHwnd;
				ok = cloud ? director.showCloudDialog(sh, hwnd) : director.showDialog(sh, hwnd);
			}
			SHCommonSettings.restoreOldCulture();
			return ok;
		}
	}
}
