// BelviLix element and calculation layer (Welvidor.BelviLix): ids of the Revit values the tools read and write.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class ReferenceValues
    {
        public static class FittingData
        {
            /// <summary>
            /// The bend radius multiplier of a cable tray type (the bend radius over the tray's width), the parameter the
            /// routing path calculation reads as (BuiltInParameter)(-1140119).
            /// </summary>
            public static readonly BuiltInParameter FabricationPartDuctFittingBendRadiusMultiplierId = (BuiltInParameter)(-1140119);
        }
    }
}
