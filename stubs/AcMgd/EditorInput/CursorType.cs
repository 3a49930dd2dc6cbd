// Stand-in for the AutoCAD .NET API (host not available here): the cursor a jig shows.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum CursorType
    {
        NotSpecified = 0,
        RubberBand = 1
    }
}
