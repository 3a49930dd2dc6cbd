/*
 * A serializable numeric range condition: a name, a description resource ID, a value description,
 * a lower and an upper bound each paired with an Operator, and a flag. IsMatchCondition tests the
 * value against each bound through the Eval extension, which forwards to Module1.CompareValues,
 * and succeeds only when both tests pass.
 */
using System;

namespace BrabeRex
{
    [Serializable]
    public class SHConditionProperty
    {
        /// <summary>
        /// In the parameter list each bound comes before its own operator (minv, minVauleOp, maxv,
        /// maxVauleOp), and the flag is stored as ValidateFlag.
        /// </summary>
        public SHConditionProperty(string name, string descrResID, string valueDescr, double minv, Operator minVauleOp, double maxv, Operator maxVauleOp, bool flag)
        {
            this.Name = name;
            this.DescriptionResID = descrResID;
            this.ValueDescription = valueDescr;
            this.MinValue = minv;
            this.MaxValue = maxv;
            this.ValidateFlag = flag;
            this.MaxVauleOp = maxVauleOp;
            this.MinVauleOp = minVauleOp;
        }

        public SHConditionProperty(SHConditionProperty condition)
        {
            this.Name = condition.Name;
            this.DescriptionResID = condition.DescriptionResID;
            this.ValueDescription = condition.ValueDescription;
            this.MinValue = condition.MinValue;
            this.MaxValue = condition.MaxValue;
            this.ValidateFlag = condition.ValidateFlag;
            this.MaxVauleOp = condition.MaxVauleOp;
            this.MinVauleOp = condition.MinVauleOp;
        }

        /// <summary>
        /// The unset range pairs double.MinValue with GreaterEqual and double.MaxValue with
        /// LessEqual, so if the operators compare as named, every finite value matches.
        /// </summary>
        public SHConditionProperty()
        {
            this.MaxValue = double.MaxValue;
            this.MaxVauleOp = Operator.LessEqual;
            this.MinValue = double.MinValue;
            this.MinVauleOp = Operator.GreaterEqual;
        }


        public string Name;
        public string DescriptionResID;
        public string ValueDescription;
        public double MinValue;
        public Operator MinVauleOp;
        public double MaxValue;
        public Operator MaxVauleOp;
        public bool ValidateFlag;

        public bool IsMatchCondition(double value)
        {
            // Example: MinValue 10 with GreaterEqual and MaxValue 20 with LessEqual; the value 15
            // passes both tests, and 25 fails the upper one, so the result is false.
            return this.MinVauleOp.Eval(value, this.MinValue) && this.MaxVauleOp.Eval(value, this.MaxValue);
        }
    }
}

namespace BrabeRex
{
    public static class OperatorExtensions
    {
        /// <summary>
        /// value op bound, by Module1.CompareValues.
        /// </summary>
        public static bool Eval(this Operator op, double value, double bound)
        {
            // The value is passed first and the bound last, so a MinVauleOp of GreaterEqual tests
            // value against MinValue in that order.
            return Module1.CompareValues(value, op, bound);
        }
    }
}
