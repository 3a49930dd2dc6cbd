// Stand-in for the AutoCAD .NET API (host not available here): an object held in a database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class DBObject : IDisposable
    {
        [NonSerialized] private ObjectId objectId;
        private ObjectId ownerId;
        private bool erased;

        public ObjectId ObjectId => objectId;
        public ObjectId Id => objectId;
        public Handle Handle => objectId.Handle;
        internal ObjectId OwnerId => ownerId;
        public Database Database => objectId.Database;
        public bool IsErased => erased;
        internal bool IsNewObject => objectId.IsNull;

        public event ObjectErasedEventHandler Erased;
        public event EventHandler Modified;

        /// <summary>True while an aborted transaction puts the object back.</summary>
        public bool IsUndoing { get => undoing; internal set => undoing = value; }

        [NonSerialized] private bool undoing;

        internal void OnModified()
        {
            Modified?.Invoke(this, EventArgs.Empty);
            Database?.OnModified(this);
        }

        /// <summary>The groups that hold this object.</summary>
        public ObjectIdCollection GetPersistentReactorIds()
        {
            // Only groups are reported here; AutoCAD lists every persistent reactor of the object,
            // and groups are one kind of them.
            var ids = new ObjectIdCollection();
            if (Database == null) return ids;
            foreach (DBObject obj in Database.Objects.Values)
                if (obj is Group g && !g.IsErased && g.Holds(objectId)) ids.Add(g.ObjectId);
            return ids;
        }

        internal void SetId(ObjectId id, ObjectId owner) { objectId = id; ownerId = owner; }
        internal void SetOwner(ObjectId owner) { ownerId = owner; }

        public void Erase() => Erase(true);

        /// <summary>
        /// There is no open-mode check here, whereas AutoCAD throws unless the object is open for
        /// write.
        /// </summary>
        public virtual void Erase(bool erasing)
        {
            Database?.TransactionManager.TopTransaction?.Touch(this);
            erased = erasing;
            Erased?.Invoke(this, new ObjectErasedEventArgs(this, erasing));
            Database?.OnErased(this, erasing);
        }

        public void UpgradeOpen() { }
        public void DowngradeOpen() { }
        public void Dispose() { }

        // ---- state copies, for undo and for copying between databases ----

        internal static IEnumerable<FieldInfo> StateFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        internal static object CopyValue(object value)
        {
            if (value is IDictionary d && !(value is Array))
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in d) copy[e.Key] = e.Value;
                return copy;
            }
            if (value is IList l && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in l) copy.Add(CopyValue(o));
                return copy;
            }
            return value;
        }

        /// <summary>A copy of this object's state (collections copied, not shared).</summary>
        internal DBObject Snapshot()
        {
            var copy = (DBObject)MemberwiseClone();
            foreach (FieldInfo f in StateFields(GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(this)));
            return copy;
        }

        /// <summary>Whether the object still holds the state of the snapshot.</summary>
        internal bool SameState(DBObject snapshot)
        {
            foreach (FieldInfo f in StateFields(GetType()))
            {
                object a = f.GetValue(this), b = f.GetValue(snapshot);
                if (a is IDictionary da && b is IDictionary db)
                {
                    if (da.Count != db.Count) return false;
                    foreach (DictionaryEntry e in da)
                        if (!db.Contains(e.Key) || !Equals(db[e.Key], e.Value)) return false;
                }
                else if (a is IList la && b is IList lb && !(a is Array))
                {
                    if (la.Count != lb.Count) return false;
                    for (int i = 0; i < la.Count; i++)
                        if (!Equals(la[i], lb[i])) return false;
                }
                else if (!Equals(a, b)) return false;
            }
            return true;
        }

        /// <summary>Puts back the state held by a snapshot.</summary>
        internal void Restore(DBObject snapshot)
        {
            foreach (FieldInfo f in StateFields(GetType()))
                f.SetValue(this, CopyValue(f.GetValue(snapshot)));
        }
    }
}
