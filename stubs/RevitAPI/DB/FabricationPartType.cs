// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FabricationPartType, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class FabricationPartType : ElementType
    {
        internal FabricationPartType() { }
    }
}
