// BelviLix element and calculation layer (Welvidor.BelviLix): a data row of a switchboard schematic sheet, a detail item that shows one circuit.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicRow
    {
        public CRevSwbSchematicRow(FamilyInstance instance)
        {
            this.instance = instance;
        }

        public FamilyInstance instance { get; }

        /// <summary>Where the row stands on its sheet.</summary>
        public XYZ location => (instance.Location as LocationPoint)?.Point;
    }
}
