// Stand-in for the AutoCAD .NET API (host not available here): the outcome of a point prompt.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string text, Point3d value) : base(status, text) { Value = value; }

        public Point3d Value { get; }
    }
}
