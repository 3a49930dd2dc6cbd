// Stand-in for the AutoCAD .NET API (host not available here): a source id and the id of its copy.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct IdPair
    {
        internal IdPair(ObjectId key, ObjectId value) { Key = key; Value = value; }

        public ObjectId Key { get; }
        public ObjectId Value { get; }
    }
}
