// Stand-in for the AutoCAD .NET API (host not available here): the persistent number of an object in its database.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Handle
    {
        public long Value { get; }

        public Handle(long value) { Value = value; }

        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override bool Equals(object obj) => obj is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X");
    }
}
