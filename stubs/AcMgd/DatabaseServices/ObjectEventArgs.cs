// Stand-in for the AutoCAD .NET API (host not available here): the object an event is about.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectEventArgs : System.EventArgs
    {
        public DBObject DBObject { get; }

        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
    }
}
