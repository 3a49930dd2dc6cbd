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
    }
}
