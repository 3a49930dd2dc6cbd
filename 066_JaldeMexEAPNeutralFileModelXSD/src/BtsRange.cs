namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/electrical-distribution/exchange-format/commercial-" +
        "taxonomy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum BtsRange {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,

        /// <remarks/>
        KBA,

        /// <remarks/>
        KBB,

        /// <remarks/>
        KDP,

        /// <remarks/>
        KGF,

        /// <remarks/>
        KHF,

        /// <remarks/>
        KNA,

        /// <remarks/>
        KNT,

        /// <remarks/>
        KSA,

        /// <remarks/>
        KTA,

        /// <remarks/>
        KTC,

        /// <remarks/>
        KVA,

        /// <remarks/>
        KVC,
    }
}
