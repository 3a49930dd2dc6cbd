// Stand-in for the AutoCAD .NET API (host not available here): the outcome of a number prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string text, double value) : base(status, text) { Value = value; }

        public double Value { get; }
    }
}
