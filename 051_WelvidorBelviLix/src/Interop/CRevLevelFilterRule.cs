// BelviLix element and calculation layer (Welvidor.BelviLix): lets through the elements on the given levels (a curve by its reference level).
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevLevelFilterRule : CRevElementFilterRuleBase
    {
        private readonly HashSet<long> m_levelIds;

        public CRevLevelFilterRule(IEnumerable<long> levelIds)
        {
            m_levelIds = new HashSet<long>(levelIds);
        }

        private bool onLevel(Element element)
        {
            if (element == null)
                return false;
            ElementId levelId = (element as MEPCurve)?.ReferenceLevel?.Id ?? element.LevelId;
            return levelId != null && m_levelIds.Contains(levelId.Value);
        }

        protected override bool checkElementMatch(CRevElement revElem) => onLevel(revElem.element);

        protected override bool checkConnectorMatch(CRevConnector con) => onLevel(con.owner);
    }
}
