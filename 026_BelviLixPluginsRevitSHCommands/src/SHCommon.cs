namespace BelviLix.Plugins.Revit.SH.Commands
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// Common utilities used by all commands
    /// </summary>
    public class SHCommon
    {
        /// <summary>
        /// Checks if the tested document can be used by the commands
        /// </summary>
        /// <param name="doc">The document that should be checked</param>
        /// <returns>True if the document is valid</returns>
        public static bool IsDocumentValid(Autodesk.Revit.DB.Document doc)
        {
            if (doc == null)
            {
                return false; // invalid document
            }

            // Unsaved documents have an empty path; they are accepted only when they have a title
            // and are not family documents.
            if (string.IsNullOrEmpty(doc.PathName))
            {
                if (!string.IsNullOrEmpty(doc.Title) && !doc.IsFamilyDocument)
                {
                    return true; // new document without a path, it was not saved before
                }

                return false;
            }

            // Saved documents are accepted only as project files; the extension check ignores
            // case, and any other extension is rejected.
            if (doc.PathName.EndsWith(".rvt", true, null))
            {
                return true;
            }

            return false;
        }
    }
}
