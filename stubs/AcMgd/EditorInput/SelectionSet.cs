// Stand-in for the AutoCAD .NET API (host not available here): a set of selected objects.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionSet
    {
        private readonly ObjectId[] ids;

        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }

        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
    }
}
