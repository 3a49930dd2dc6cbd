// Stand-in for the AutoCAD .NET API (host not available here): the options of a jig's point prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public class JigPromptPointOptions : PromptOptions
    {
        public JigPromptPointOptions() : base("") { }
        public JigPromptPointOptions(string message) : base(message) { }

        public UserInputControls UserInputControls { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public CursorType Cursor { get; set; }
    }
}
