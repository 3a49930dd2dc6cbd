// Stand-in for the AutoCAD .NET API (host not available here): starts the transactions of a database and keeps their stack.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TransactionManager
    {
        private readonly List<Transaction> stack = new List<Transaction>();

        internal TransactionManager(Database database) { Database = database; }

        internal Database Database { get; }

        internal Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];
        internal int NumberOfActiveTransactions => stack.Count;

        public Transaction StartTransaction()
        {
            var tr = new Transaction(this);
            stack.Add(tr);
            return tr;
        }

        /// <summary>A committed nested transaction hands its undo records to the one around it.</summary>
        internal void End(Transaction tr, Dictionary<DBObject, DBObject> before, List<DBObject> created, bool committed)
        {
            stack.Remove(tr);
            Transaction outer = TopTransaction;
            if (!committed || outer == null) return;
            foreach (var pair in before) outer.KeepBefore(pair.Key, pair.Value);
            foreach (DBObject obj in created) outer.Created(obj);
        }
    }
}
