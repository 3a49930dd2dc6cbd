// Stand-in for the AutoCAD .NET API (host not available here): the close of a document, which a handler may veto.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentBeginCloseEventArgs : System.EventArgs
    {
        internal bool Vetoed { get; private set; }

        public void Veto() { Vetoed = true; }
    }
}
