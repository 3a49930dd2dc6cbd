namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format")]
    public enum ConnectionOrientation {
        
        A_to_B,
        
        B_to_A,
    }
}
