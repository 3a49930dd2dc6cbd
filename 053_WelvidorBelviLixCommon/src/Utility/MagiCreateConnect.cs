/*
 * Launches an external creation tool through a helper executable and turns the helper's exit code
 * into a status. StartMagiCreate first checks that the tool path from MagiCreateInfo exists and
 * that the helper exists next to the calling assembly. It then starts the helper with quoted
 * /Create, /Database and /Arguments switches and blocks until the helper exits.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Utility
{
    public class MagiCreateConnect
    {
        public enum MagiCreateStatus
        {
            Canceled = -1,
            Success = 0,
            MagiCreateNotExist = 1,
            OpeningError = 2
        }

        public static MagiCreateStatus StartMagiCreate(MagiCreateInfo info, string productPath)
        {
            if (!File.Exists(info.MagiCreatePath))
            {
                return MagiCreateStatus.MagiCreateNotExist;
            }

            // GetCallingAssembly gives the assembly that called StartMagiCreate, so the helper is
            // looked up in that assembly's folder, not in this one's.
            Assembly assembly = Assembly.GetCallingAssembly();
            string assemblyDirectory = Path.GetDirectoryName(assembly.Location);
            string cmdGeneratorPath = assemblyDirectory + "\\IxvaNo.WcfAPI.App.exe";

            if (!File.Exists(cmdGeneratorPath))
            {
                return MagiCreateStatus.MagiCreateNotExist;
            }

            // Each switch is wrapped in double quotes so a path with spaces stays a single
            // argument.
            string args = $"\"/Create:{info.MagiCreatePath}\" \"/Database:{productPath}\" \"/Arguments:{info.MagiCreateCommandLineArguments}\"";

            // Blocks the calling thread until the helper process ends; no timeout is applied.
            Process process = Process.Start(cmdGeneratorPath, args);
            process.WaitForExit();
            int exitCode = process.ExitCode;

            // Any negative exit code gives OpeningError and 3 gives Canceled. Every other value,
            // such as 0, 1 or 2, is reported as Success.
            if (exitCode < 0)
            {
                return MagiCreateStatus.OpeningError;
            }
            else if (exitCode == 3)
            {
                return MagiCreateStatus.Canceled;
            }

            return MagiCreateStatus.Success;
        }
    }
}
