// Stand-in for the AutoCAD .NET API (host not available here): a namespace the plug-in imports without calling anything in it; this empty type makes it exist.
namespace Autodesk.AutoCAD.GraphicsSystem
{
    public class Manager
    {
    }
}
