/*
 * Keeps child elements of an entity that no class describes as raw XmlElement nodes, so they come
 * through a read and are written back in the same order.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    /// <summary>
    /// Free extension elements of an entity, kept as read.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Entity_ExtensionList {

        public Entity_ExtensionList() {
            // Starts empty rather than null, so callers can add at once, and nothing is written
            // while it stays empty.
            this.Any = new System.Collections.Generic.List<System.Xml.XmlElement>();
        }

        [System.Xml.Serialization.XmlAnyElementAttribute(Order=0)]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any { get; set; }
    }
}
