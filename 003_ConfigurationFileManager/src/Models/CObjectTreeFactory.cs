using System.IO;
using ConfigurationFileManager.Models.Description;
using ConfigurationFileManager.Models.Solar;

namespace ConfigurationFileManager.Models
{
    public class CObjectTreeFactory
    {
        public static IXmlObjectTree CreateFromXml(string path, out bool readStatus)
        {
            readStatus = false;

            // The extension match is case-sensitive. Any other extension, including ".MCD" and
            // ".MRS", returns null with readStatus false.
            if (Path.GetExtension(path) == ".mcd")
            {
                return CDescriptionTree.FromFile(path, out readStatus);
            }

            if (Path.GetExtension(path) == ".mrs")
            {
                return CSolarCodeTree.FromFile(path, out readStatus);
            }

            return null;
        }
    }
}
