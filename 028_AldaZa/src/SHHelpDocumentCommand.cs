/*
 * Opens the help document with the shell's default handler, but only when the configured path is
 * non-empty and the file exists; otherwise nothing happens. A failure to start it only triggers a
 * debug assertion, and the command returns true in every case.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;
namespace AldaZa
{
    public class SHHelpDocumentCommand : SHBaseCommand
    {
        public SHHelpDocumentCommand()
        {

        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            try
            {
                string shHelpDocumentFile = SHCommonSettings.SHHelpDocumentFullPath();
                if (!String.IsNullOrEmpty(shHelpDocumentFile) && File.Exists(shHelpDocumentFile))
                {
                    Process.Start(shHelpDocumentFile);
                }
            }
            catch (Exception)
            {
                Debug.Assert(false, "Failed to open help doc.");
            }

            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

    }
}
