// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPSystemType's calculation level, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public partial class MEPSystemType
    {
        public SystemCalculationLevel CalculationLevel { get; set; } = SystemCalculationLevel.All;
    }
}
