// Stand-in for the AutoCAD .NET API (host not available here): the options of a text prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
    }
}
