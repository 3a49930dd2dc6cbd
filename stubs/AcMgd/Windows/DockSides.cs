// Stand-in for the AutoCAD .NET API (host not available here): the sides a palette set may dock to.
namespace Autodesk.AutoCAD.Windows
{
    [System.Flags]
    public enum DockSides
    {
        None = 0,
        Left = 0x1000,
        Right = 0x2000,
        Top = 0x4000,
        Bottom = 0x8000
    }
}
