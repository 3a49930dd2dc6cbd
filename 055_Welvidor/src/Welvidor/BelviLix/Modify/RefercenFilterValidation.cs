/*
 * Accepts an element only when it has a category and that category is one of a fixed set of
 * built-in categories. The set covers pipes, ducts, conduit and cable tray with their fittings,
 * pipe and duct insulations and accessories, mechanical and electrical equipment, electrical and
 * lighting fixtures, several kinds of devices, plus structural framing, floors and ceilings.
 */
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Modify
{
    public sealed class RefercenFilterValidation : IElementValidation
    {
        public bool IsValid(Element elem)
        {
            // Checking for a missing category first keeps the next line from reading the Id of a
            // null category.
            if (elem.Category == null)
            {
                return false;
            }
            // For example, a pipe insulation element maps to OST_PipeInsulations and passes, while
            // a wall maps to OST_Walls, matches none of the values below and is rejected.
            BuiltInCategory category = ElemId.GetCategoryValue(elem.Category.Id);
            if (category != BuiltInCategory.OST_PipeCurves &&
            category != BuiltInCategory.OST_DuctCurves &&
            category != BuiltInCategory.OST_Conduit &&
            category != BuiltInCategory.OST_CableTray &&
            category != BuiltInCategory.OST_PipeInsulations &&
            category != BuiltInCategory.OST_DuctInsulations &&
            category != BuiltInCategory.OST_PipeFitting &&
            category != BuiltInCategory.OST_DuctFitting &&
            category != BuiltInCategory.OST_CableTrayFitting &&
            category != BuiltInCategory.OST_ConduitFitting &&
            category != BuiltInCategory.OST_PipeAccessory &&
            category != BuiltInCategory.OST_DuctAccessory &&
            category != BuiltInCategory.OST_StructuralFraming &&
            category != BuiltInCategory.OST_Floors &&
            category != BuiltInCategory.OST_Ceilings &&
            category != BuiltInCategory.OST_MechanicalEquipment &&
            category != BuiltInCategory.OST_ElectricalEquipment &&
            category != BuiltInCategory.OST_ElectricalFixtures &&
            category != BuiltInCategory.OST_FireAlarmDevices &&
            category != BuiltInCategory.OST_LightingDevices &&
            category != BuiltInCategory.OST_LightingFixtures &&
            category != BuiltInCategory.OST_NurseCallDevices &&
            category != BuiltInCategory.OST_SecurityDevices &&
            category != BuiltInCategory.OST_TelephoneDevices &&
            category != BuiltInCategory.OST_DataDevices &&
            category != BuiltInCategory.OST_CommunicationDevices)
            {
                return false;
            }
            return true;
        }
    }
}
