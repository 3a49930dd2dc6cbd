// Stand-in for the AutoCAD .NET API (host not available here): a block definition (model space is one): the list of entities it holds.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";

        private List<ObjectId> entityIds = new List<ObjectId>();

        private Dictionary<string, string> dynamicDefaults = new Dictionary<string, string>();

        internal List<ObjectId> EntityIds => entityIds;

        /// <summary>The dynamic parameters of the block (e.g. Visibility1) and their default values.</summary>
        internal Dictionary<string, string> DynamicDefaults => dynamicDefaults;

        private IEnumerable<ObjectId> Live => entityIds.Where(id => Database.Find(id)?.IsErased == false);

        public ObjectId AppendEntity(Entity entity)
        {
            Database.TransactionManager.TopTransaction?.Touch(this);
            ObjectId id = Database.Add(entity, ObjectId);
            entityIds.Add(id);
            return id;
        }

        public bool HasAttributeDefinitions => Live.Any(id => Database.Find(id) is AttributeDefinition);

        public IEnumerator<ObjectId> GetEnumerator() => Live.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
