// Stand-in for the AutoCAD .NET API (host not available here): the attribute references of a block reference.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference owner;

        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        private List<ObjectId> Live => owner.AttributeIds.Where(id => owner.Database?.Find(id)?.IsErased == false).ToList();

        public int Count => Live.Count;

        public ObjectId this[int index] => Live[index];

        /// <summary>Adds the attribute to the database, owned by the block reference.</summary>
        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            owner.Database.TransactionManager.TopTransaction?.Touch(owner);
            ObjectId id = owner.Database.Add(attribute, owner.ObjectId);
            owner.AttributeIds.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
