// Stand-in for the AutoCAD .NET API (host not available here): closing a document.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class DocumentExtension
    {
        /// <summary>Closes the document without saving it.</summary>
        public static void CloseAndDiscard(this Document document)
        {
            document.RaiseBeginClose();
            Core.Application.DocumentManager.Remove(document);
        }
    }
}
