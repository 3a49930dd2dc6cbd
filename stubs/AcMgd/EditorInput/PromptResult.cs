// Stand-in for the AutoCAD .NET API (host not available here): the outcome of a prompt, with the text answered.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string text) { Status = status; StringResult = text; }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }
}
