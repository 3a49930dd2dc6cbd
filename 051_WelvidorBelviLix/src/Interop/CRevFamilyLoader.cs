// BelviLix element and calculation layer (Welvidor.BelviLix): loads a family file into a project once.
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevFamilyLoader
    {
        /// <summary>
        /// The project's family of the file's name, loaded from the file when the project has none
        /// (in the caller's transaction, or in its own); null when it can't be loaded.
        /// </summary>
        public static Family loadFamily(Document document, string path)
        {
            var name = Path.GetFileNameWithoutExtension(path);
            var family = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);
            if (family != null || !File.Exists(path))
                return family;
            Transaction own = document.IsModifiable ? null : new Transaction(document, "Load family");
            own?.Start();
            bool loaded = document.LoadFamily(path, out family);
            own?.Commit();
            return loaded ? family : null;
        }
    }
}
