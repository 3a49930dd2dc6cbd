using System.Xml.Serialization;

namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// A product code valid in one market area ("ALL" for every area).
    /// </summary>
    public class ProductCode
    {
        [XmlAttribute("area")]
        public string Area { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
