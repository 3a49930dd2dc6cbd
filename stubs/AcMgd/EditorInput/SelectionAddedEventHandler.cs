// Stand-in for the AutoCAD .NET API (host not available here): the handler of objects added to a selection.
namespace Autodesk.AutoCAD.EditorInput
{
    public delegate void SelectionAddedEventHandler(object sender, SelectionAddedEventArgs e);
}
