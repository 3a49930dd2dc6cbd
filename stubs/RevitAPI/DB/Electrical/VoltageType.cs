// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.VoltageType, written from the add-ins' calls.
namespace Autodesk.Revit.DB.Electrical
{
    public class VoltageType : ElementType
    {
        internal VoltageType() { }
        public double ActualValue { get; internal set; }
    }
}
