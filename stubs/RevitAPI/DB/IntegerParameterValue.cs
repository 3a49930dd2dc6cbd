// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.IntegerParameterValue, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class IntegerParameterValue : ParameterValue
    {
        public IntegerParameterValue() { }
        public IntegerParameterValue(int value) { Value = value; }
        public int Value { get; set; }
    }
}
