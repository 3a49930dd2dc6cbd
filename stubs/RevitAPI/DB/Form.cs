// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Form, a form of a conceptual mass family, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class Form : Element
    {
        internal Form() { }
    }
}
