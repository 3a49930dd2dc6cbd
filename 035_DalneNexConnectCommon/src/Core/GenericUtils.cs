using System.Collections.Generic;
using System.IO;
using MagiQpdSrv;
using System.Reflection;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Small helpers shared by the modules.
    /// </summary>
    public static class GenericUtils
    {
        /// <summary>
        /// The assembly's version as major.minor.build.
        /// </summary>
        public static string GetVersionNumber(Assembly assembly) => assembly.GetName().Version.ToString(3);

        /// <summary>
        /// The disciplines whose products are electrical.
        /// </summary>
        public static List<disciplineId> GetElectricalDisciplines() => new List<disciplineId> { disciplineId.ELECTRICAL };

        /// <summary>
        /// The manufacturer's folder for the selection tool's files under the temp folder; made
        /// when missing.
        /// </summary>
        public static string GetSelectionToolTempPath(string manufacturerName)
        {
            var path = Path.Combine(Path.GetTempPath(), "DalneNex Connect", manufacturerName ?? string.Empty);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
