// Stand-in for the AutoCAD .NET API (host not available here): the options of a keyword prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
    }
}
