using System.Globalization;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix.Features.Common.Utils
{
    /// <summary>
    /// What a space keeps, in its element settings, of the room it was made from: the room's IFC
    /// GUID, and the area, perimeter and volume it had when made (internal units, "area;perimeter;volume").
    /// </summary>
    public static class SpaceData
    {
        public const string OriginalDataStorageName = "MC Space Original Data";
        public const string RoomGuidStorageName = "MC Space Room Guid";

        /// <summary>The space's original area, perimeter and volume; false when it keeps none.</summary>
        public static bool GetSpaceOriginalData(Space space, out double area, out double perimeter, out double volume)
        {
            area = perimeter = volume = 0.0;
            var fields = (new CRevElementSettings(space).value(OriginalDataStorageName) ?? string.Empty).Split(';');
            return fields.Length == 3
                && double.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out area)
                && double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out perimeter)
                && double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out volume);
        }

        /// <summary>The IFC GUID of the room the space was made from; empty when it keeps none.</summary>
        public static string GetSpaceRoomGuid(Space space) => new CRevElementSettings(space).value(RoomGuidStorageName) ?? string.Empty;
    }
}
