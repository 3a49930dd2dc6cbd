using System.Windows.Forms;

using BelviLix.Plugins.SH.UI;
using BrabeRex;
using AlveVia;


namespace AldaZa
{
    /// <summary>
    /// Developer command with only the telemetry override; execution comes from the base class.
    /// </summary>
    public class DevOutPutRfaWxsInfoCommand : SHBaseCommand
    {
        public DevOutPutRfaWxsInfoCommand()
        {
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
