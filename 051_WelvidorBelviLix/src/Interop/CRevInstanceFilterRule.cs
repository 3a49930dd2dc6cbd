// BelviLix element and calculation layer (Welvidor.BelviLix): lets through placed elements, not types.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevInstanceFilterRule : CRevElementFilterRuleBase
    {
        protected override bool checkElementMatch(CRevElement revElem) => !(revElem.element is ElementType);

        protected override bool checkConnectorMatch(CRevConnector con) => !(con.owner is ElementType);
    }
}
