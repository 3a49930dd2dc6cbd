// Stand-in for the AutoCAD .NET API (host not available here): a list of object ids.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectIdCollection : System.Collections.ObjectModel.Collection<ObjectId>, System.IDisposable
    {
        public ObjectIdCollection() { }
        internal ObjectIdCollection(ObjectId[] ids) { foreach (var id in ids) Add(id); }

        public void Dispose() { }
    }
}
