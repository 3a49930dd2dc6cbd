// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.SpaceFilter, written from the add-ins' calls.
namespace Autodesk.Revit.DB.Mechanical
{
    public class SpaceFilter : ElementSlowFilter
    {
        public SpaceFilter() : base(false) { }
        internal override bool Test(Element element) => element is Space;
    }
}
