// Stand-in for the AutoCAD .NET API (host not available here): how a command runs.
namespace Autodesk.AutoCAD.Runtime
{
    [System.Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        Session = 0x200000
    }
}
