// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.AssemblyType, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class AssemblyType : ElementType
    {
        internal AssemblyType() { }
    }
}
