namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum UpsDesignation {
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3500 10 kVA")]
        Galaxy350010kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3000 15 kVA")]
        Galaxy300015kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3500 20 kVA")]
        Galaxy350020kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3500 30 kVA")]
        Galaxy350030kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 3500 40 kVA")]
        Galaxy350040kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 20 kVA")]
        Galaxy500020kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 30 kVA")]
        Galaxy500030kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 40 kVA")]
        Galaxy500040kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 60 kVA")]
        Galaxy500060kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 80 kVA")]
        Galaxy500080kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 100 kVA")]
        Galaxy5000100kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 5000 120 kVA")]
        Galaxy5000120kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 160 kVA")]
        Galaxy7000160kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 200 kVA")]
        Galaxy7000200kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 250 kVA")]
        Galaxy7000250kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 300 kVA")]
        Galaxy7000300kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 400 kVA")]
        Galaxy7000400kVA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Galaxy 7000 500 kVA")]
        Galaxy7000500kVA,
    }
}
