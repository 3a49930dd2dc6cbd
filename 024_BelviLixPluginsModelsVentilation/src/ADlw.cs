/*
 * One entry of a variant's a_attenuations list: a float read from element a, paired with eight
 * byte levels read from lw63 through lw8000. Each level holds only whole values 0–255, and an
 * absent element reads as 0.
 */
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    public class ADlw
    {
        [XmlElement("a")]
        public float Adjustment { get; set; }

        [XmlElement("lw63")]
        public byte Lw63 { get; set; }

        [XmlElement("lw125")]
        public byte Lw125 { get; set; }

        [XmlElement("lw250")]
        public byte Lw250 { get; set; }

        [XmlElement("lw500")]
        public byte Lw500 { get; set; }

        [XmlElement("lw1000")]
        public byte Lw1000 { get; set; }

        [XmlElement("lw2000")]
        public byte Lw2000 { get; set; }

        [XmlElement("lw4000")]
        public byte Lw4000 { get; set; }

        [XmlElement("lw8000")]
        public byte Lw8000 { get; set; }
    }
}
