/*
 * Holds the single telemetry on/off switch, which starts off.
 */
namespace QProductBrowse
{
	public class CBrowserTelemetrySettings
	{
        public CBrowserTelemetrySettings()
        {
            telemetryEnabled = false;
        }

        public bool telemetryEnabled { get; set; }
	}
} 
