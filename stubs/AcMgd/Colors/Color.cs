// Stand-in for the AutoCAD .NET API (host not available here): a color given by its index. The plug-in
// imports this namespace without calling it; the type makes the namespace exist.
namespace Autodesk.AutoCAD.Colors
{
    public sealed class Color
    {
    }
}
