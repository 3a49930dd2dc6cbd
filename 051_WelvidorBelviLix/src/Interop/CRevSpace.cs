// BelviLix element and calculation layer (Welvidor.BelviLix): the electrical loads of a space.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
    public class CRevSpace
    {
        public CRevSpace(Space space)
        {
            this.space = space;
        }

        public Space space { get; }

        /// <summary>The space's design lighting load (internal units); 0 when it has none.</summary>
        public double electricLightingLoad => space?.get_Parameter(BuiltInParameter.ROOM_DESIGN_LIGHTING_LOAD_PARAM)?.AsDouble() ?? 0;

        /// <summary>The space's design power load (internal units); 0 when it has none.</summary>
        public double electricPowerLoad => space?.get_Parameter(BuiltInParameter.ROOM_DESIGN_POWER_LOAD_PARAM)?.AsDouble() ?? 0;
    }
}
