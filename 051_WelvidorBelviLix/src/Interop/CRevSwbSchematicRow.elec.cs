// BelviLix element and calculation layer (Welvidor.BelviLix): where a row of a switchboard schematic sheet stands.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicRow
    {
        /// <summary>Where the row stands on its sheet.</summary>
        public XYZ location => (instance.Location as LocationPoint)?.Point;
    }
}
