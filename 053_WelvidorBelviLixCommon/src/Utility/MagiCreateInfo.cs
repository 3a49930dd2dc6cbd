/*
 * Reads the creation tool's install folder from the registry and builds the executable path and
 * the fixed command-line arguments that MagiCreateConnect.StartMagiCreate uses. All values are set
 * once in the constructor.
 */
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Utility
{
    public class MagiCreateInfo
    {
        public MagiCreateInfo()
        {
            MagiCreatePath = string.Empty;
            MagiCreateCommandLineArguments = string.Empty;
            IsMagiCreateInstalled = false;

            // MagiCreate Installation directory is in read in the registry
            string MagiCreateInstallationDirectory = string.Empty;
            if (StaticUtils.readStringFromRegistry("HKEY_LOCAL_MACHINE\\SOFTWARE\\Welvidor Oy\\MagiCreate", "Directory", ref MagiCreateInstallationDirectory))
            {
                MagiCreatePath = MagiCreateInstallationDirectory;
            }
            
            // A missing or empty registry value leaves MagiCreatePath empty and
            // IsMagiCreateInstalled false. Otherwise the executable name is appended, so a
            // directory D becomes D\MagiCreate.exe.
            if (!string.IsNullOrEmpty(MagiCreatePath))
            {
                IsMagiCreateInstalled = true;
                MagiCreatePath += "\\MagiCreate.exe";
            }

            // Set whether or not the tool was found; StartMagiCreate passes it inside the
            // /Arguments switch.
            MagiCreateCommandLineArguments = "/mcrev /MODE:SingleProduct /PIPE:";
        }

        public string MagiCreatePath { get; private set; }

        public string MagiCreateCommandLineArguments { get; private set; }

        public bool IsMagiCreateInstalled { get; private set; }
    }
}
