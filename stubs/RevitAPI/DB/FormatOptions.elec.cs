// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FormatOptions, the copy constructor.
namespace Autodesk.Revit.DB
{
    public partial class FormatOptions
    {
        public FormatOptions(FormatOptions other)
        {
            UseDefault = other.UseDefault;
            Accuracy = other.Accuracy;
            unit = other.unit;
            symbol = other.symbol;
        }
    }
}
