using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BelviLix.Plugins.MagiDefines;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// A duct connector's system and flow direction seen from the air handling unit: supply air
    /// flowing in is outdoor air, return air flowing out is exhaust air.
    /// </summary>
    public static class SystemTypeConverter
    {
        public static EWA_SystemType ConvertDuctSystemTypeToEWASystemType(DuctSystemType systemType, FlowDirectionType direction)
        {
            switch (systemType)
            {
                case DuctSystemType.SupplyAir:
                    return direction == FlowDirectionType.In ? EWA_SystemType.OdaAir : EWA_SystemType.SupplyAir;
                case DuctSystemType.ReturnAir:
                    return direction == FlowDirectionType.Out ? EWA_SystemType.ExhaustAir : EWA_SystemType.ExtractAir;
                case DuctSystemType.ExhaustAir:
                    return EWA_SystemType.ExhaustAir;
                default:
                    return EWA_SystemType.Undefined;
            }
        }
    }
}
