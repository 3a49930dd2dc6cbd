// Stand-in for the AutoCAD .NET API (host not available here): closing a document.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class DocumentExtension
    {
        /// <summary>Closes the document without saving it (unless a close handler vetoes).</summary>
        public static void CloseAndDiscard(this Document document)
        {
            if (document.RaiseBeginClose())
                Core.Application.DocumentManager.Remove(document);
        }

        /// <summary>Saves the document under its file name and closes it.</summary>
        public static void CloseAndSave(this Document document, string fileName)
        {
            document.Database.SaveAs(fileName, DatabaseServices.DwgVersion.Current);
            CloseAndDiscard(document);
        }
    }
}
