// Stand-in for the AutoCAD .NET API (host not available here): the object that was erased (or unerased).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectErasedEventArgs : System.EventArgs
    {
        public DBObject DBObject { get; }
        public bool Erased { get; }

        public ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
    }
}
