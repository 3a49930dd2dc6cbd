/*
 * Carries a list of reference strings for the exchange format; each entry is written as its own
 * Reference element with no wrapper, and the constructor starts the list empty so items can be
 * added directly.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    /// <summary>
    /// The commercial references a product is assembled from.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class PartAssembly {

        public PartAssembly() {
            this.Reference = new System.Collections.Generic.List<string>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Reference", Order=0)]
        public System.Collections.Generic.List<string> Reference { get; set; }
    }
}
