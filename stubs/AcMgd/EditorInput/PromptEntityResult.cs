// Stand-in for the AutoCAD .NET API (host not available here): the outcome of an entity prompt.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string text, ObjectId id) : base(status, text) { ObjectId = id; }

        public ObjectId ObjectId { get; }
    }
}
