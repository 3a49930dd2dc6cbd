// Stand-in for the AutoCAD .NET API (host not available here): a transaction; objects it opens are copied first, so that an abort puts them back.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : IDisposable
    {
        private readonly Dictionary<DBObject, DBObject> before = new Dictionary<DBObject, DBObject>();
        private readonly List<DBObject> created = new List<DBObject>();
        private bool ended;

        internal Transaction(TransactionManager manager) { TransactionManager = manager; }

        public TransactionManager TransactionManager { get; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            // The open mode is ignored, so an object opened for read can be changed, which AutoCAD
            // refuses with eNotOpenForWrite.
            DBObject obj = id.IsNull ? null : id.Database.Find(id);
            if (obj == null)
                throw new Autodesk.AutoCAD.Runtime.Exception(id.IsNull ? Autodesk.AutoCAD.Runtime.ErrorStatus.NullObjectId : Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput);
            if (obj.IsErased && !openErased)
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.WasErased);
            Touch(obj);
            return obj;
        }

        /// <summary>Keeps the state of an object before this transaction first changes it.</summary>
        internal void Touch(DBObject obj)
        {
            if (!ended && !obj.IsNewObject && !before.ContainsKey(obj) && !created.Contains(obj))
                before[obj] = obj.Snapshot();
        }

        internal void KeepBefore(DBObject obj, DBObject state)
        {
            if (!before.ContainsKey(obj) && !created.Contains(obj)) before[obj] = state;
        }

        internal void Created(DBObject obj)
        {
            if (!created.Contains(obj)) created.Add(obj);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            // Passing false does nothing here; in AutoCAD it takes the object back out of the
            // transaction.
            if (add) Created(obj);
        }

        public void Commit()
        {
            if (ended) return;
            ended = true;
            bool outermost = TransactionManager.NumberOfActiveTransactions == 1;
            TransactionManager.End(this, before, created, true);
            if (!outermost) return;
            foreach (var pair in before)
                if (!pair.Key.IsErased && !pair.Key.SameState(pair.Value)) pair.Key.OnModified();
        }

        public void Abort()
        {
            if (ended) return;
            ended = true;
            foreach (var pair in before)
            {
                if (pair.Key.SameState(pair.Value)) continue;
                pair.Key.IsUndoing = true;
                pair.Key.Restore(pair.Value);
                pair.Key.OnModified();
                pair.Key.IsUndoing = false;
            }
            foreach (DBObject obj in created) obj.Database?.Remove(obj);
            TransactionManager.End(this, before, created, false);
        }

        public void Dispose() => Abort();
    }
}
