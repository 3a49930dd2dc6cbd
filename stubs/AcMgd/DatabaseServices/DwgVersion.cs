// Stand-in for the AutoCAD .NET API (host not available here): the file version to save as (the stand-in writes one form only).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion
    {
        Current = 0,
        AC1027
    }
}
