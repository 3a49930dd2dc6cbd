using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Lets through fittings whose bend angle (in degrees) matches one of the conditions: a nominal
    /// angle with a tolerance in degrees, on both sides of it or only below it.
    /// </summary>
    public class CRevFittingAngleFilterRule : CRevElementFilterRuleBase
    {
        private readonly List<Tuple<double, double, AngleToleranceDirection>> m_conditions = new List<Tuple<double, double, AngleToleranceDirection>>();

        public void addCondition(double angle, double tolerance, AngleToleranceDirection direction)
        {
            m_conditions.Add(Tuple.Create(angle, tolerance, direction));
        }

        protected override bool checkElementMatch(CRevElement revElem)
        {
            if (revElem == null || !revElem.isFitting())
            {
                return false;
            }
            double degrees = new CRevProductElement(revElem.element).angle;
            return m_conditions.Any(c => Math.Abs(degrees - c.Item1) <= c.Item2 && (c.Item3 == AngleToleranceDirection.both || degrees - c.Item1 < 0.00001));
        }

        protected override bool checkConnectorMatch(CRevConnector con) => checkElementMatch(new CRevElement(con.owner));
    }
}
