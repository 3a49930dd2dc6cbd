namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum UpsRange {
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3500")]
        Galaxy3500,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000")]
        Galaxy5000,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000")]
        Galaxy7000,
    }
}
