// Stand-in for the AutoCAD .NET API (host not available here): the ids of copied objects and of their copies.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class IdMapping : IEnumerable<IdPair>, System.IDisposable
    {
        private readonly Dictionary<ObjectId, IdPair> pairs = new Dictionary<ObjectId, IdPair>();

        public IdPair this[ObjectId key] => pairs[key];

        internal void Add(IdPair pair) => pairs[pair.Key] = pair;

        public IEnumerator<IdPair> GetEnumerator() => pairs.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }
}
