// Stand-in for the AutoCAD .NET API (host not available here): the lock a command takes on a document (one command runs at a time here, so it holds nothing).
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentLock : System.IDisposable
    {
        internal DocumentLock() { }

        public void Dispose() { }
    }
}
