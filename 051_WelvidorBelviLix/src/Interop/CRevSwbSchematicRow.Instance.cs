// BelviLix element and calculation layer (Welvidor.BelviLix): a row of a switchboard schematic sheet: the annotation instance that draws it.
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
    }
}
