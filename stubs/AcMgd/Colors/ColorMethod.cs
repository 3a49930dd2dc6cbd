// Stand-in for the AutoCAD .NET API (host not available here): how a color is given.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByAci = 195
    }
}
