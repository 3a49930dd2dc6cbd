/*
 * Predicates that test one text value against a condition. The typed leaves read the text as an
 * integer or a double, or compare it as a string, then apply an Operator against the condition
 * value through the shared Compare helper, which passes the work to Module1.CompareValues. The And
 * and Or nodes join two predicates, so a whole filter tree is evaluated by one IsMatch call on its
 * root. The integer and double leaves return false rather than throwing when the text does not
 * parse.
 */
using System;
using System.Globalization;

namespace BrabeRex
{
    public abstract class ConditionMatch
    {
        public abstract bool IsMatch(string value);

        /// <summary>
        /// Module1.CompareValues, which knows no NotEqual: that one is the negation of Equal.
        /// </summary>
        protected static bool Compare(double value, Operator op, double conditionValue)
        {
            if (op == Operator.NotEqual)
                return !Module1.CompareValues(value, Operator.Equal, conditionValue);
            return Module1.CompareValues(value, op, conditionValue);
        }
    }

    public class IntConditionMatch : ConditionMatch
    {

        private Operator m_conditionOp;
        private int m_conditionValue;

        public IntConditionMatch(Operator conditionOp, int conditionValue)
        {
            m_conditionOp = conditionOp;
            m_conditionValue = conditionValue;
        }

        /// <summary>
        /// The text is read as an integer and compared with the condition value; text that is no
        /// integer never matches.
        /// </summary>
        public override bool IsMatch(string value)
        {
            int parsed;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
            // point or group separator, so " 42 " is read while "42.0" and "1,000" never match;
            // the invariant culture makes this the same on every machine.
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                return false;
            // The int widens exactly to double for the shared comparison.
            return Compare(parsed, m_conditionOp, m_conditionValue);
        }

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

        public DoubleConditionMatch(Operator conditionOp, double conditionValue)
        {
            m_conditionOp = conditionOp;
            m_conditionValue = conditionValue;
            m_Tol = 0.001;
        }

        /// <summary>
        /// The text is read as a number and compared with the condition value within the
        /// tolerance of Module1.CompareValues; text that is no number never matches.
        /// </summary>
        public override bool IsMatch(string value)
        {
            double parsed;
            // NumberStyles.Float accepts a decimal point and an exponent, so "1.5e3" reads as
            // 1500, but it accepts no group separator; with the invariant culture the decimal
            // separator is always '.', so "1,5" never matches.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                return false;
            return Compare(parsed, m_conditionOp, m_conditionValue);
        }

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

        public StringConditionMatch(Operator conditionOp, string conditionValue, bool ignoreCase)
        {
            m_conditionOp = conditionOp;
            m_conditionValue = conditionValue;
            m_ignoreCase = ignoreCase;
        }

        /// <summary>
        /// The text is compared with the condition value in ordinal order, ignoring case when
        /// asked; the operator is applied to the result of that comparison.
        /// </summary>
        public override bool IsMatch(string value)
        {
            // The ordinal comparison gives a negative, zero or positive number, and a null string
            // sorts before any other string.
            int order = string.Compare(value, m_conditionValue, m_ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            // Comparing that number with 0 turns the operator into a text test: with Equal, "abc"
            // against "ABC" matches only when ignoreCase is set, because otherwise ordinal order
            // gives a non-zero result.
            return Compare(order, m_conditionOp, 0);
        }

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

        public LogicalAndconditionMatch(ConditionMatch condition1, ConditionMatch condition2)
        {
            m_condition1 = condition1;
            m_condition2 = condition2;
        }

        public override bool IsMatch(string value)
        {
            // If either child is missing, the whole And is false, even when the other child would
            // match.
            if (m_condition1 != null && m_condition2 != null)
            {
                // && skips the second condition once the first one fails.
                return m_condition1.IsMatch(value) && m_condition2.IsMatch(value);
            }
            return false;
        }        
    }

    public class LogicalOrconditionMatch : ConditionMatch
    {
        private ConditionMatch m_condition1;
        private ConditionMatch m_condition2;

        public LogicalOrconditionMatch(ConditionMatch condition1, ConditionMatch condition2)
        {
            m_condition1 = condition1;
            m_condition2 = condition2;
        }

        public override bool IsMatch(string value)
        {
            // As with And, a missing child gives false, so an Or with one null side never matches.
            if (m_condition1 != null && m_condition2 != null)
            {
                // || skips the second condition once the first one succeeds.
                return m_condition1.IsMatch(value) || m_condition2.IsMatch(value);
            }
            return false;
        }
    }
}
