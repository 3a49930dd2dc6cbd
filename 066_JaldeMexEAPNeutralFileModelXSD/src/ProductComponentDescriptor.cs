/*
 * Serializable node of a product's component tree; the constructor creates Characteristics and
 * Children so both are always written as elements, after Name.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    /// <summary>
    /// One component of a product, with its characteristics and its child components.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductComponentDescriptor {

        public ProductComponentDescriptor() {
            this.Characteristics = new ProductComponentDescriptorCharacteristics();
            this.Children = new ProductComponentDescriptorChildren();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ProductComponentDescriptorCharacteristics Characteristics { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ProductComponentDescriptorChildren Children { get; set; }

        /// <summary>
        /// Capitalized, so the XML attribute is Id here while the other types in this format use
        /// lowercase id.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }
    }
}
