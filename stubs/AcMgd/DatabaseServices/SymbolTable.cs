// Stand-in for the AutoCAD .NET API (host not available here): a table of named records (names compared without case).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private List<ObjectId> records = new List<ObjectId>();

        private IEnumerable<SymbolTableRecord> Live =>
            records.Select(id => Database.Find(id)).OfType<SymbolTableRecord>().Where(r => !r.IsErased);

        public bool Has(string name) => Live.Any(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord r = Live.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (r == null) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound, name);
                return r.ObjectId;
            }
        }

        /// <summary>
        /// No open-for-write check is made here; AutoCAD's Add throws unless the table is open for
        /// write, and it also offers a Has overload taking an ObjectId.
        /// </summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name)) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.DuplicateKey, record.Name);
            Database.TransactionManager.TopTransaction?.Touch(this);
            ObjectId id = Database.Add(record, ObjectId);
            records.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.Select(r => r.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
