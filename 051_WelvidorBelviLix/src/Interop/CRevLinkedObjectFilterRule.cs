// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the document's own elements, not the links to other models.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevLinkedObjectFilterRule : CRevElementFilterRuleBase
    {
        protected override bool checkElementMatch(CRevElement revElem) => !(revElem.element is RevitLinkInstance || revElem.element is RevitLinkType);

        protected override bool checkConnectorMatch(CRevConnector con) => !(con.owner is RevitLinkInstance);
    }
}
