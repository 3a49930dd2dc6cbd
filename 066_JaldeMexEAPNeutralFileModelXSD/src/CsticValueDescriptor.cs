/*
 * Maps one XML element whose Id and Name are written as attributes and whose Value is the
 * element's own text, so the serializer reads and writes it as <X Id=".." Name="..">text</X>.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    /// <summary>
    /// One value of a product characteristic.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class CsticValueDescriptor {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
