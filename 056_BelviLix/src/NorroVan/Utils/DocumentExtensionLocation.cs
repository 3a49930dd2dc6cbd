using Autodesk.Revit.DB;

namespace NorroVan.Utils
{
    public static partial class DocumentExtension
    {
        /// <summary>
        /// An area in the host's internal unit (square feet) as square metres.
        /// </summary>
        public static double FormApiSquareMeters(this double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.SquareMeters);
        }

        /// <summary>
        /// The element's location point, or null when it is not placed by a point.
        /// </summary>
        public static XYZ GetLocationPoint(this Element elem)
        {
            return (elem.Location as LocationPoint)?.Point;
        }
    }
}
