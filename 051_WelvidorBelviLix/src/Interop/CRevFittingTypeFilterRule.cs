// BelviLix element and calculation layer (Welvidor.BelviLix): lets through fittings (of the given part type, when one is given).
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevFittingTypeFilterRule : CRevElementFilterRuleBase
    {
        /// <summary>The add-in's kinds of fitting, as a selection asks for them.</summary>
        public enum FittingType
        {
            ftBend = 1,
            ftReducer = 2,
            ftTeeOffAxis = 3,
        }

        private readonly PartType? m_partType;

        private readonly List<int> m_conditions = new List<int>();

        /// <summary>Lets fittings of the kind (a FittingType) through; with no kind added, every fitting passes.</summary>
        public void addCondition(int fittingType) => m_conditions.Add(fittingType);

        /// <summary>The kind of a fitting of the part type: a bend is an elbow, a reducer a transition, a tee (off axis or not) a tee.</summary>
        private static FittingType? fittingTypeOf(PartType partType)
        {
            switch (partType)
            {
                case PartType.Elbow: return FittingType.ftBend;
                case PartType.Transition:
                case PartType.TransitionPiece: return FittingType.ftReducer;
                case PartType.Tee: return FittingType.ftTeeOffAxis;
                default: return null;
            }
        }

        public CRevFittingTypeFilterRule()
        {
        }

        public CRevFittingTypeFilterRule(PartType partType)
        {
            m_partType = partType;
        }

        protected override bool checkElementMatch(CRevElement revElem) => revElem.isFitting() && (m_partType == null || revElem.partType == m_partType)
            && (m_conditions.Count == 0 || (fittingTypeOf(revElem.partType) is FittingType kind && m_conditions.Contains((int)kind)));

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
