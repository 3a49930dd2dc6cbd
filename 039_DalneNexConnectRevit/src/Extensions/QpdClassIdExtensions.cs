/*
 * Maps a numeric QPD class id to a Revit category. One id gives mechanical equipment and two give
 * plumbing fixtures. Any other id returns BuiltInCategory.INVALID rather than throwing.
 */
using Autodesk.Revit.DB;

namespace DalneNex.Connect.Revit.Extensions
{
    public static class QpdClassIdExtensions
    {
        public static BuiltInCategory ToBuiltInCategory(this uint classId)
        {
            switch (classId)
            {
                case 4277825:
                    return BuiltInCategory.OST_MechanicalEquipment;
                case 5719635:
                case 5721939:
                    return BuiltInCategory.OST_PlumbingFixtures;
                default:
                    return BuiltInCategory.INVALID;
            }
        }
    }
}
