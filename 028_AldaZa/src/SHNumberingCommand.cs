using System.Resources;
using System.Windows.Forms;
using BrabeRex;
using SytaRa;
using AlveVia;
using BelviLix.Plugins.SH.UI;

namespace AldaZa
{
    /// <summary>
    /// Overrides only telemetry and reports none.
    /// </summary>
    public class SHNumberingCommand : SHBaseCommand
    {


        public SHNumberingCommand()
        {

        }
        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }



    }

}
