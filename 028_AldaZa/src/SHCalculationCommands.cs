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
		
		public override TelemetryBaseInfo getTelemetryStr()
        {
			return m_telemetryInfo;
		}

	}
}
