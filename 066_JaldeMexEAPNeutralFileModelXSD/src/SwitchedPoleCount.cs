namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum SwitchedPoleCount {
        
        [System.Xml.Serialization.XmlEnumAttribute("1P")]
        Item1P,
        
        [System.Xml.Serialization.XmlEnumAttribute("2P")]
        Item2P,
        
        [System.Xml.Serialization.XmlEnumAttribute("3P")]
        Item3P,
        
        [System.Xml.Serialization.XmlEnumAttribute("4P")]
        Item4P,
    }
}
