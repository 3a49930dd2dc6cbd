// BelviLix element and calculation layer (Welvidor.BelviLix): saving a project's family to a family file.
using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevUtil
    {
        /// <summary>Saves the family as folder\file (overwriting an existing file when asked); 1 when saved, 0 when not.</summary>
        public static int saveFamilyToDisk(Family family, string folder, string file, bool overwrite)
        {
            string path = Path.Combine(folder, file);
            if (family == null || (!overwrite && File.Exists(path)))
                return 0;
            Document familyDocument = family.Document.EditFamily(family);
            try
            {
                familyDocument.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = overwrite });
            }
            finally
            {
                familyDocument.Close(false);
            }
            return 1;
        }
    }
}
