// Stand-in for the AutoCAD .NET API (host not available here): a dictionary of named objects it owns.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>();

        private IEnumerable<KeyValuePair<string, ObjectId>> Live =>
            entries.Where(e => Database.Find(e.Value)?.IsErased == false);

        public bool Contains(string key) => Live.Any(e => e.Key == key);

        public ObjectId GetAt(string key)
        {
            foreach (var e in Live) if (e.Key == key) return e.Value;
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound, key);
        }

        /// <summary>Adds the object (to the database too, when new) under the key.</summary>
        public ObjectId SetAt(string key, DBObject value)
        {
            Database.TransactionManager.TopTransaction?.Touch(this);
            ObjectId id = value.ObjectId.IsNull ? Database.Add(value, ObjectId) : value.ObjectId;
            value.SetOwner(ObjectId);
            entries[key] = id;
            return id;
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() =>
            Live.Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
