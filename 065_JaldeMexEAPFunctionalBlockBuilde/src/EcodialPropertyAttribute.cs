/*
 * Plain metadata attribute. NetBts, NetAsynchronousMotor and the network class set it with Display
 * and, on most properties, ConfigXmlID.
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public class EcodialPropertyAttribute : Attribute
    {
        public string Name { get; set; }

        public PropertyUnitEnum Unit { get; set; }

        public bool AbstrainConcat { get; set; }

        public bool ForcePrefixConcat { get; set; }

        public string ColumnName { get; set; }

        public string AttributeName { get; set; }

        public string ConfigXmlID { get; set; }

        public ColumnDisplayFlag Display { get; set; }
    }
}
