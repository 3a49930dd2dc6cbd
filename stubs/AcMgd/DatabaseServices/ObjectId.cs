// Stand-in for the AutoCAD .NET API (host not available here): the id of an object in an open database (its database and handle).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId
    {
        internal ObjectId(Database database, long handle) { Database = database; HandleValue = handle; }

        internal long HandleValue { get; }
        public Database Database { get; }

        public static ObjectId Null => default(ObjectId);

        public bool IsNull => Database == null || HandleValue == 0;
        public bool IsValid => !IsNull && Database.Find(this) != null;
        public bool IsErased => IsNull || Database.Find(this)?.IsErased != false;
        public Handle Handle => new Handle(HandleValue);

        public Autodesk.AutoCAD.Runtime.RXClass ObjectClass =>
            IsNull ? null : Autodesk.AutoCAD.Runtime.RXClass.GetClass(Database.Find(this)?.GetType());

        /// <summary>Opens the object in the top transaction of its database.</summary>
        public DBObject GetObject(OpenMode mode)
        {
            Transaction tr = Database?.TransactionManager.TopTransaction;
            if (tr == null)
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NoActiveTransactions);
            return tr.GetObject(this, mode);
        }

        public static bool operator ==(ObjectId a, ObjectId b) => a.Database == b.Database && a.HandleValue == b.HandleValue;
        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);
        public override bool Equals(object obj) => obj is ObjectId id && id == this;
        public override int GetHashCode() => HandleValue.GetHashCode();
        public override string ToString() => "(" + HandleValue + ")";
    }
}
