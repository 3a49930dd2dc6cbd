// BelviLix element and calculation layer (Welvidor.BelviLix): a component's change of type, from one family type to another.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevChangeComponentTypeData
    {
        public CRevChangeComponentTypeData(ElementId oldTypeId, ElementId newTypeId)
        {
            this.oldTypeId = oldTypeId;
            this.newTypeId = newTypeId;
        }

        public ElementId oldTypeId { get; }

        public ElementId newTypeId { get; }
    }
}
