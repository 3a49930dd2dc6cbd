using AlveVia;
using AlveVia.Settings;
using BrabeRex;
using ZalveZo;
using SytaRa;
using BelviLix.Plugins.SH.UI;
using System.Resources;
using System.Windows.Forms;
namespace AldaZa
{
    /// <summary>
    /// This command overrides only telemetry and reports none.
    /// </summary>
    public class SHSettingsCommand : SHBaseCommand
    {
        public SHSettingsCommand()
        {
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
