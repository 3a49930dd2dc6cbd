// Stand-in for the AutoCAD .NET API (host not available here): the handler of the point monitor.
namespace Autodesk.AutoCAD.EditorInput
{
    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
}
