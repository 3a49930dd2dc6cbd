// BelviLix element and calculation layer (Welvidor.BelviLix): a detailed element found by its id.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        public CRevDetailedElement(Document document, ElementId id) : base(document, id)
        {
        }
    }
}
