/*
 * Shows the settings dialog on its General tab, owned by the host main window and in the host UI
 * culture, and returns the dialog's result; the command reports no telemetry.
 */
using AlveVia;
using BrabeRex;
using ZalveZo;
using SytaRa;
using BelviLix.Plugins.SH.UI;
using System.Resources;
using System.Windows.Forms;
namespace AldaZa
{
    public class SHSettingsCommand : SHBaseCommand
    {
        public SHSettingsCommand()
        {
        }

        /// <summary>The settings dialog, on its general page.</summary>
        public override bool execute()
        {
            setRevitUICulture();
            bool ok = new SHSettingsDirector().showDialog(SHInteractionManager.GetInstance().RevitHwnd, AvailableTabs.General);
            restoreRevitUICulture();
            return ok;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
