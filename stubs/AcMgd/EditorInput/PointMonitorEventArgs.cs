// Stand-in for the AutoCAD .NET API (host not available here): the point under the cursor.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PointMonitorEventArgs : System.EventArgs
    {
        internal PointMonitorEventArgs(InputPointContext context) { Context = context; }

        public InputPointContext Context { get; }
    }
}
