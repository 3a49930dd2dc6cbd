using System.IO;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// Common part of every database product: its id and class, and the product data stream it
    /// was read from (runtime only).
    /// </summary>
    public class DBCommon
    {
        [XmlElement("id")]
        public string ID { get; set; }

        [XmlElement("class")]
        public string Class { get; set; }

        [XmlIgnore]
        public MemoryStream QpdMemoryStream { get; set; }

        [XmlElement("symbol2D")]
        public Symbol2D Symbol2D { get; set; } = new Symbol2D();

        /// <summary>The product's code for all market areas, which names its family; the product id stands for it.</summary>
        public virtual string GetProductCodeAll() => ID;
    }
}
