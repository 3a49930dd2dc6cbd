/*
 * Converts a length given in millimeters into Revit's internal length units through UnitUtils.
 */
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.RevitEx
{
    public class RevitUtil
    {
        public static double ConvertToInternalUnitsByMillimeters(double value)
        {
            return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);
        }
    }
}
