// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace EAP.Report.Objects
{
 internal static class NamespaceMarker { }
}
