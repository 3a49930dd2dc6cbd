// Stand-in for the AutoCAD .NET API (host not available here): the dynamic parameters of a block reference.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DynamicBlockReferencePropertyCollection : IEnumerable<DynamicBlockReferenceProperty>
    {
        private readonly List<DynamicBlockReferenceProperty> properties = new List<DynamicBlockReferenceProperty>();

        internal DynamicBlockReferencePropertyCollection(BlockReference owner, IEnumerable<string> names)
        {
            foreach (string name in names) properties.Add(new DynamicBlockReferenceProperty(owner, name));
        }

        public int Count => properties.Count;
        public DynamicBlockReferenceProperty this[int index] => properties[index];

        public IEnumerator<DynamicBlockReferenceProperty> GetEnumerator() => properties.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
