// Stand-in for the AutoCAD .NET API (host not available here): what every prompt has: its message and keywords.
namespace Autodesk.AutoCAD.EditorInput
{
    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }

        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }
}
