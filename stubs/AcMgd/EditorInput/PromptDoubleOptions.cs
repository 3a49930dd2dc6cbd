// Stand-in for the AutoCAD .NET API (host not available here): the options of a number prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }

        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public double DefaultValue { get; set; }
    }
}
