// Stand-in for the AutoCAD .NET API (host not available here): the options of a point prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
    }
}
