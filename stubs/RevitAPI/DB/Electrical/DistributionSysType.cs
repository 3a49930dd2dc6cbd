// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.DistributionSysType, written from the add-ins' calls.
namespace Autodesk.Revit.DB.Electrical
{
    public class DistributionSysType : ElementType
    {
        internal DistributionSysType() { }
        public VoltageType VoltageLineToLine { get; set; }
    }
}
