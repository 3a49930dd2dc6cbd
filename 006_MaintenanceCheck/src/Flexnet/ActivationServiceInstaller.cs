/*
 * Installs or uninstalls the activation service through a native installer library, passing the
 * company and product names from CommonLibrary. Each method reads the installer's extended code
 * immediately after the native call. It raises InstallError with that code's description on
 * failure and writes notable outcomes to the event log.
 */
using System;
using System.Runtime.InteropServices;

namespace MaintenanceCheck.Flexnet
{
    public class InstallError : Exception
    {
        public InstallError()
        {
        }

        public InstallError(string message) : base(message)
        {
        }
    }

    class ActivationServiceInstaller
    {
        /// <summary>
        /// The native calls return a byte; only a value of 1 counts as success.
        /// </summary>
        private const uint Success = 1;
        private const uint Failure = 2;

        [DllImport("FNP_Act_Installer", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern byte fnpActSvcInstallWin(string publisher, string product);

        [DllImport("FNP_Act_Installer", CharSet = CharSet.Ansi)]
        private static extern byte fnpActSvcUninstallWin(string publisher, string product);

        [DllImport("FNP_Act_Installer", CharSet = CharSet.Ansi)]
        private static extern uint fnpActSvcGetLastErrorWin();

        // Install Needs Admin priviledges
        public static void Install()
        {
            bool retVal = (fnpActSvcInstallWin(CommonLibrary.CompanyName(), CommonLibrary.ProductName()) == Success);
            var code = (InstallationCodes) fnpActSvcGetLastErrorWin();

            // A failed install throws only when the extended code is below 2001. A failure with a
            // higher code falls through and is logged like any other outcome.
            if (!retVal && (int) code < 2001)
                throw new InstallError(CommonLibrary.GetDescriptionForEnum(code));

            // Three success-like codes are not logged. Every other code goes to the event log,
            // including after a successful install.
            if (code != InstallationCodes.noExtendedInfo &&
                code != InstallationCodes.acceptableVersionInstalled &&
                code != InstallationCodes.noUpgradeRequired)
            {
                CommonLibrary.WriteToEventLog("Activation Service Installation: " + CommonLibrary.GetDescriptionForEnum(code));
            }
        }

        // UnInstall Needs Admin priviledges
        public static void UnInstall()
        {
            bool retVal = (fnpActSvcUninstallWin(CommonLibrary.CompanyName(), CommonLibrary.ProductName()) == Success);
            var code = (InstallationCodes)fnpActSvcGetLastErrorWin();

            // Unlike Install, any failed uninstall throws, whatever the code. After success, every
            // code other than success is logged.
            if (!retVal)
                throw new InstallError(CommonLibrary.GetDescriptionForEnum(code));

            if (!code.Equals(InstallationCodes.success))
            {
                CommonLibrary.WriteToEventLog("Activation Service UnInstallation: " + CommonLibrary.GetDescriptionForEnum(code));
            }
        }
    }
}
