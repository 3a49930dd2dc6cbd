// Stand-in for the AutoCAD .NET API (host not available here): one keyword a prompt accepts.
namespace Autodesk.AutoCAD.EditorInput
{
    internal class Keyword
    {
        internal Keyword(string globalName, string localName) { GlobalName = globalName; LocalName = localName; }

        public string GlobalName { get; }
        public string LocalName { get; }
    }
}
