// Stand-in for the AutoCAD .NET API (host not available here): the handler of a document's close.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentBeginCloseEventHandler(object sender, DocumentBeginCloseEventArgs e);
}
