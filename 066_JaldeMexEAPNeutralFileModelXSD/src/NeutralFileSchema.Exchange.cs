namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format")]
    public enum EarthingSystem {
        
        IT,
        
        TT,
        
        [System.Xml.Serialization.XmlEnumAttribute("TN-C")]
        TNC,
        
        [System.Xml.Serialization.XmlEnumAttribute("TN-S")]
        TNS,
    }
}
