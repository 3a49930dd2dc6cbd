using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The element a connection node is linked to: the project id of its document and its unique id.
    /// </summary>
    [XmlRoot(ElementName = "LinkedElement")]
    public class LinkedElement : SerializeXmlBase
    {
        [XmlAttribute(AttributeName = "ProjectId")]
        public string ProjectId { get; set; }

        [XmlAttribute(AttributeName = "UniqueId")]
        public string UniqueId { get; set; }
    }
}
