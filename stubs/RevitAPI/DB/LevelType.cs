// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LevelType, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class LevelType : ElementType
    {
        internal LevelType() { }
    }
}
