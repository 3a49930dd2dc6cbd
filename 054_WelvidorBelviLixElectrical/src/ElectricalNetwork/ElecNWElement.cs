/*
 * Models an XML element whose parameters serialize as repeated "Parameter" children, without a
 * wrapping list element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
    public class ElecNWElement
    {
        public ElecNWElement()
        {
            // Starts empty so an element with no parameters gives an empty list, not null.
            Parameters = new List<ElecNWParam>();
        }

        [XmlElement(ElementName = "Parameter", IsNullable = false)]
        public List<ElecNWParam> Parameters { get; set; }
    }
}
