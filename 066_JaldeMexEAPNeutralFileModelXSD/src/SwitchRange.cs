namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum SwitchRange {
        
        [System.Xml.Serialization.XmlEnumAttribute("Acti 9 iID")]
        Acti9iID,
        
        [System.Xml.Serialization.XmlEnumAttribute("Acti 9 iSW")]
        Acti9iSW,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact C")]
        CompactC,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact CM")]
        CompactCM,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NG160")]
        CompactNG160,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NR")]
        CompactNR,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NS100-630")]
        CompactNS100630,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NS630b-3200")]
        CompactNS630b3200,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NSA")]
        CompactNSA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Compact NSX")]
        CompactNSX,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact IN1000-2500")]
        InterpactIN10002500,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact INS250_100-630")]
        InterpactINS250_100630,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact INS40-160")]
        InterpactINS40160,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact INS630b-2500")]
        InterpactINS630b2500,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact INV100-630")]
        InterpactINV100630,
        
        [System.Xml.Serialization.XmlEnumAttribute("Interpact INV630b-2500")]
        InterpactINV630b2500,
        
        [System.Xml.Serialization.XmlEnumAttribute("Masterpact M")]
        MasterpactM,
        
        [System.Xml.Serialization.XmlEnumAttribute("Masterpact NT")]
        MasterpactNT,
        
        [System.Xml.Serialization.XmlEnumAttribute("Masterpact NW")]
        MasterpactNW,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 I")]
        Multi9I,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 IC40")]
        Multi9IC40,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 ID")]
        Multi9ID,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 IDc")]
        Multi9IDc,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 I-NA")]
        Multi9INA,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 ITG40")]
        Multi9ITG40,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 NG125")]
        Multi9NG125,
        
        [System.Xml.Serialization.XmlEnumAttribute("Multi 9 RED")]
        Multi9RED,
    }
}
