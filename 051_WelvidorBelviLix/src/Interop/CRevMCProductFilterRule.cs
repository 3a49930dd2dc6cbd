// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the products of BelviLix.
namespace Welvidor.BelviLix
{
    public class CRevMCProductFilterRule : CRevElementFilterRuleBase
    {
        protected override bool checkElementMatch(CRevElement revElem) => new CRevDetailedElement(revElem.element).isBelvilixProduct();

        protected override bool checkConnectorMatch(CRevConnector con) => new CRevDetailedElement(con.owner).isBelvilixProduct();
    }
}
