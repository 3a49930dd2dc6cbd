namespace BrabeRex
{
    /// <summary>
    /// Base for rules that test a text value; each subclass decides how the text is compared.
    /// </summary>
    public abstract class ConditionMatch
    {
        public abstract bool IsMatch(string value);
    }

    public class IntConditionMatch : ConditionMatch
    {

        private Operator m_conditionOp;
        private int m_conditionValue;

        public Operator ConditionOp
        {
            get { return m_conditionOp; }
        }

        public int ConditionValue
        {
            get { return m_conditionValue; }
        }
    }

    public class DoubleConditionMatch : ConditionMatch
    {
        private Operator m_conditionOp;
        private double m_conditionValue;
        private double m_Tol;

        public Operator ConditionOp
        {
            get { return m_conditionOp; }
        }

        public double ConditionValue
        {
            get { return m_conditionValue; }
        }
    }

    public class StringConditionMatch : ConditionMatch
    {
        private Operator m_conditionOp;
        private string m_conditionValue;
        private bool m_ignoreCase;

        public Operator ConditionOp
        {
            get { return m_conditionOp; }
        }

        public string ConditionValue
        {
            get { return m_conditionValue; }
        }
    }

    public class LogicalAndconditionMatch : ConditionMatch
    {
        private ConditionMatch m_condition1;
        private ConditionMatch m_condition2;

        /// <summary>
        /// Both sub-conditions must be set; if either is null the result is false without testing
        /// the other. The second is skipped when the first fails.
        /// </summary>
        public override bool IsMatch(string value)
        {
            if (m_condition1 != null && m_condition2 != null)
            {
                return m_condition1.IsMatch(value) && m_condition2.IsMatch(value);
            }
            return false;
        }        
    }

    public class LogicalOrconditionMatch : ConditionMatch
    {
        private ConditionMatch m_condition1;
        private ConditionMatch m_condition2;

        /// <summary>
        /// A missing sub-condition makes the whole result false, even if the other one would match.
        /// The second is tested only when the first fails.
        /// </summary>
        public override bool IsMatch(string value)
        {
            if (m_condition1 != null && m_condition2 != null)
            {
                return m_condition1.IsMatch(value) || m_condition2.IsMatch(value);
            }
            return false;
        }
    }
}
