namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum SwitchDesignation {
        
        C1251NI,
        
        C801NI,
        
        CM1600NI,
        
        CM2000NI,
        
        CM2500NI,
        
        CM3200NI,
        
        I,
        
        IC40,
        
        ID,
        
        IDc,
        
        iID,
        
        IN1000,
        
        IN1600,
        
        IN2500,
        
        [System.Xml.Serialization.XmlEnumAttribute("I-NA")]
        INA,
        
        iSW,
        
        [System.Xml.Serialization.XmlEnumAttribute("iSW-NA")]
        iSWNA,
        
        INS100,
        
        INS1000,
        
        INS125,
        
        INS1250,
        
        INS160,
        
        INS1600,
        
        INS2000,
        
        INS250,
        
        INS2500,
        
        [System.Xml.Serialization.XmlEnumAttribute("INS250-100")]
        INS250100,
        
        [System.Xml.Serialization.XmlEnumAttribute("INS250-160")]
        INS250160,
        
        [System.Xml.Serialization.XmlEnumAttribute("INS250-200")]
        INS250200,
        
        INS320,
        
        INS40,
        
        INS400,
        
        INS500,
        
        INS63,
        
        INS630,
        
        INS630b,
        
        INS80,
        
        INS800,
        
        INV100,
        
        INV1000,
        
        INV1250,
        
        INV160,
        
        INV1600,
        
        INV200,
        
        INV2000,
        
        INV250,
        
        INV2500,
        
        INV320,
        
        INV400,
        
        INV500,
        
        INV630,
        
        INV630b,
        
        INV800,
        
        ITG40,
        
        M08HF,
        
        M08HI,
        
        M08NI,
        
        M10HF,
        
        M10HI,
        
        M10NI,
        
        M12HF,
        
        M12HI,
        
        M12NI,
        
        M16HF,
        
        M16HI,
        
        M16NI,
        
        M20HF,
        
        M20HI,
        
        M20NI,
        
        M25HF,
        
        M25HI,
        
        M25NI,
        
        M32HF,
        
        M32HI,
        
        M40HF,
        
        M40HI,
        
        M50HF,
        
        M50HI,
        
        M63HF,
        
        M63HI,
        
        NG125NA,
        
        NG160NA,
        
        NR100NA,
        
        NR160NA,
        
        NR250NA,
        
        NS1000NA,
        
        NS100NA,
        
        NS1250NA,
        
        NS1600bNA,
        
        NS1600NA,
        
        NS160NA,
        
        NS2000NA,
        
        NS2500NA,
        
        NS250NA,
        
        NS3200NA,
        
        NS400NA,
        
        NS630bNA,
        
        NS630NA,
        
        NS800NA,
        
        NSA125NA,
        
        NSA160NA,
        
        NSX100NA,
        
        NSX160NA,
        
        NSX250NA,
        
        NSX400NA,
        
        NSX630NA,
        
        NT06HA,
        
        NT08HA,
        
        NT10HA,
        
        NT12HA,
        
        NT16HA,
        
        NW08HA,
        
        NW08HF,
        
        NW08NA,
        
        NW10HA,
        
        NW10HF,
        
        NW10NA,
        
        NW12HA,
        
        NW12HF,
        
        NW12NA,
        
        NW16HA,
        
        NW16HF,
        
        NW16NA,
        
        NW20HA,
        
        NW20HF,
        
        NW25HA,
        
        NW25HF,
        
        NW32HA,
        
        NW32HF,
        
        NW40bHA,
        
        NW40HA,
        
        NW40HF,
        
        NW50HA,
        
        NW63HA,
        
        RED,
        
        REDs,
        
        REDtest,
    }
}
