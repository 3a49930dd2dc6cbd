namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/electrical-distribution/exchange-format/commercial-" +
        "taxonomy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum CableInsulation {
        
        /// <remarks/>
        hal70,
        
        /// <remarks/>
        hal90,
        
        /// <remarks/>
        PR,
        
        /// <remarks/>
        Pvc,
        
        /// <remarks/>
        Rubber70,
        
        /// <remarks/>
        Rubber85,
    }
}
