// BelviLix element and calculation layer (Welvidor.BelviLix): how far Revit calculates the systems of a system type (its Calculations parameter: none, flow, all).
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem
    {
        /// <summary>Sets the system type's calculation mode (0 none, 1 flow, 2 all); false when the type has no such parameter.</summary>
        public static bool changeCalculationMode(MEPSystemType systemType, int mode)
        {
            var parameter = systemType.get_Parameter(systemType is PipingSystemType ? BuiltInParameter.RBS_PIPE_SYSTEM_CALCULATION_PARAM : BuiltInParameter.RBS_DUCT_SYSTEM_CALCULATION_PARAM);
            return parameter != null && !parameter.IsReadOnly && parameter.Set(mode);
        }

        public static bool changeCalculationMode(MEPSystemType systemType, DuctCalculationMethod mode) => changeCalculationMode(systemType, (int)mode);
    }
}
