// BelviLix element and calculation layer (Welvidor.BelviLix): one rule of an element filter; a rule may be inversed.
namespace Welvidor.BelviLix
{
    public abstract class CRevElementFilterRuleBase
    {
        /// <summary>When set, the rule lets through what it would otherwise stop.</summary>
        public bool inversed { get; set; }

        protected abstract bool checkElementMatch(CRevElement revElem);

        protected abstract bool checkConnectorMatch(CRevConnector con);

        public bool allowElement(CRevElement revElem) => checkElementMatch(revElem) != inversed;

        public bool AllowElement(Autodesk.Revit.DB.Element element) => allowElement(new CRevElement(element));

        public bool allowConnector(CRevConnector con) => checkConnectorMatch(con) != inversed;
    }
}
