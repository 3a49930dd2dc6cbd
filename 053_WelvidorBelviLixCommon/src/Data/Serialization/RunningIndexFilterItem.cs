/*
 * One filter rule saved as XML: a logic rule, a parameter and an operation, each with a name and
 * an id, plus a comparison value; each property is written as its own child element.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class RunningIndexFilterItem
    {
        public RunningIndexFilterItem()
        {
            InitDefaultValues();
        }

        /// <summary>
        /// Stores the arguments as given, so a null string stays null and is left out of the
        /// written XML, unlike with the parameterless constructor.
        /// </summary>
        public RunningIndexFilterItem(string logicRule, long logicRuleId, string parameter, string parameterId, string operation, long operationId, string value)
        {
            LogicRule = logicRule;
            LogicRuleId = logicRuleId;
            Parameter = parameter;
            ParameterId = parameterId;
            Operation = operation;
            OperationId = operationId;
            Value = value;
        }

        [XmlElement(ElementName = "LogicRule")] public string LogicRule { get; set; }

        [XmlElement(ElementName = "LogicRuleId")] public long LogicRuleId { get; set; }

        [XmlElement(ElementName = "Parameter")] public string Parameter { get; set; }

        [XmlElement(ElementName = "ParameterId")] public string ParameterId { get; set; }

        [XmlElement(ElementName = "Operation")] public string Operation { get; set; }

        [XmlElement(ElementName = "OperationId")] public long OperationId { get; set; }

        [XmlElement(ElementName = "Value")] public string Value { get; set; }

        /// <summary>
        /// Sets every string to empty and both ids to zero; these are also the values for any
        /// element that is missing when XML is read.
        /// </summary>
        private void InitDefaultValues()
        {
            LogicRule = string.Empty;
            LogicRuleId = 0;
            Parameter = string.Empty;
            ParameterId = string.Empty;
            Operation = string.Empty;
            OperationId = 0;
            Value = string.Empty;
        }
    }
}
