// Stand-in for the AutoCAD .NET API (host not available here): vertical text justification.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum TextVerticalMode
    {
        TextBase = 0,
        TextBottom = 1,
        TextVerticalMid = 2,
        TextTop = 3
    }
}
