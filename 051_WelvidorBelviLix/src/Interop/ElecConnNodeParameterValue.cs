// BelviLix element and calculation layer (Welvidor.BelviLix): a parameter value a catalogue node gives its type or instances.
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    public class ElecConnNodeParameterValue
    {
        [XmlAttribute] public string Name { get; set; }

        [XmlAttribute] public string Value { get; set; }
    }
}
