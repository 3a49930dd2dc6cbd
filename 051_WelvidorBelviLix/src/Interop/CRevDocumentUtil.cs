// BelviLix element and calculation layer (Welvidor.BelviLix): document helpers: the level of an elevation and where a project's configuration files lie.
using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public static partial class CRevDocumentUtil
    {
        public static Level solveLevelOfElevation(Document document, double elevation) => CRevDocument.get(document).solveLevelOfElevation(elevation);

        public static Level solveLevelOfElevation(CRevDocument document, double elevation) => document.solveLevelOfElevation(elevation);

        /// <summary>
        /// The project's configuration file of the kind: in a BelviLix folder beside a saved
        /// project, else in the add-in's data folder.
        /// </summary>
        public static string getConfFilePath(Document document, ConfFolderId id)
        {
            var folder = string.IsNullOrEmpty(document?.PathName)
                ? CRevAppUtils.applicationDataFolder()
                : Path.Combine(Path.GetDirectoryName(document.PathName) ?? string.Empty, "BelviLix");
            return Path.Combine(folder, id + ".xml");
        }
    }
}
