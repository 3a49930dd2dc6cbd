/*
 * Runs the install logic's test routine in the host UI culture without a document check, always
 * returns false and reports no telemetry.
 */
using System.Runtime.InteropServices;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    public class SHTestCommand : SHBaseCommand
    {
        public SHTestCommand()
        {

        }

        [return: MarshalAs(UnmanagedType.U1)]
        override public bool execute()
        {
            setRevitUICulture();
            SHInstallLogic.SHTest();
            restoreRevitUICulture();
            return false;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

    }
}
