// Stand-in for the AutoCAD .NET API (host not available here): a named set of entities, kept in the group dictionary.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Group : DBObject
    {
        private List<ObjectId> entityIds = new List<ObjectId>();
        private string name = "";

        public string Name => name;

        internal bool Holds(ObjectId id) => entityIds.Contains(id);

        public ObjectId[] GetAllEntityIds() => entityIds.Where(id => Database.Find(id)?.IsErased == false).ToArray();
    }
}
