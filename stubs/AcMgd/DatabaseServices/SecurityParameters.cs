// Stand-in for the AutoCAD .NET API (host not available here): a drawing's password and digital signature settings (the stand-in keeps none).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class SecurityParameters
    {
    }
}
