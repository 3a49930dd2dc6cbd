// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DoubleParameterValue, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public class DoubleParameterValue : ParameterValue
    {
        public DoubleParameterValue() { }
        public DoubleParameterValue(double value) { Value = value; }
        public double Value { get; set; }
    }
}
