// Stand-in for the AutoCAD .NET API (host not available here): the close of a document.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentBeginCloseEventArgs : System.EventArgs
    {
    }
}
