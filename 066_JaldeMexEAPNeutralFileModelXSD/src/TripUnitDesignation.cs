namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum TripUnitDesignation {
        
        B,
        
        C,
        
        D,
        
        EF40,
        
        EF65,
        
        EF80,
        
        G,
        
        I,
        
        K,
        
        L03,
        
        L04,
        
        L05,
        
        L06,
        
        L07,
        
        L08,
        
        L10,
        
        L14,
        
        L16,
        
        L20,
        
        L22,
        
        L25,
        
        L32,
        
        L40,
        
        L50,
        
        L65,
        
        LE03,
        
        LE04,
        
        LE05,
        
        LE06,
        
        LE07,
        
        LE08,
        
        LE10,
        
        LE14,
        
        LE16,
        
        LE20,
        
        LE22,
        
        LE32,
        
        LUCA,
        
        LUCB,
        
        LUCD,
        
        LUCM,
        
        M,
        
        MA,
        
        ME01,
        
        ME02,
        
        ME03,
        
        ME04,
        
        ME05,
        
        ME06,
        
        ME07,
        
        ME08,
        
        ME10,
        
        ME14,
        
        ME16,
        
        ME20,
        
        ME21,
        
        ME22,
        
        ME25,
        
        ME32,
        
        ME40,
        
        ME63,
        
        ME80,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 1.3 M")]
        Micrologic13M,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.0")]
        Micrologic20,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.0 A")]
        Micrologic20A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.0 E")]
        Micrologic20E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.2")]
        Micrologic22,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.2 AB")]
        Micrologic22AB,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.2 G")]
        Micrologic22G,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.2 M")]
        Micrologic22M,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.3")]
        Micrologic23,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.3 AB")]
        Micrologic23AB,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 2.3 M")]
        Micrologic23M,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.0")]
        Micrologic50,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.0 A")]
        Micrologic50A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.0 E")]
        Micrologic50E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.0 H")]
        Micrologic50H,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.0 P")]
        Micrologic50P,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.2 A")]
        Micrologic52A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.2 E")]
        Micrologic52E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.3 A")]
        Micrologic53A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 5.3 E")]
        Micrologic53E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.0 A")]
        Micrologic60A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.0 E")]
        Micrologic60E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.0 H")]
        Micrologic60H,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.0 P")]
        Micrologic60P,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.2 A")]
        Micrologic62A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.2 E")]
        Micrologic62E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.2 E-M")]
        Micrologic62EM,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.3 A")]
        Micrologic63A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.3 E")]
        Micrologic63E,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 6.3 E-M")]
        Micrologic63EM,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 7.0 A")]
        Micrologic70A,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 7.0 H")]
        Micrologic70H,
        
        [System.Xml.Serialization.XmlEnumAttribute("Micrologic 7.0 P")]
        Micrologic70P,
        
        P01,
        
        P02,
        
        P03,
        
        P04,
        
        P05,
        
        P06,
        
        P07,
        
        P08,
        
        P10,
        
        P14,
        
        P16,
        
        P20,
        
        P21,
        
        P22,
        
        P32,
        
        P40,
        
        P50,
        
        P65,
        
        RE100,
        
        RE150,
        
        RE20,
        
        RE220,
        
        RE25,
        
        RE40,
        
        RE50,
        
        RE80,
        
        RS100,
        
        RS150,
        
        RS20,
        
        RS220,
        
        RS25,
        
        RS40,
        
        RS50,
        
        RS80,
        
        RT03,
        
        RT04,
        
        RT05,
        
        RT06,
        
        RT07,
        
        RT08,
        
        RT10,
        
        RT14,
        
        RT16,
        
        RT20,
        
        RT21,
        
        SA,
        
        SB,
        
        ST204S,
        
        ST204SB,
        
        [System.Xml.Serialization.XmlEnumAttribute("ST-CM1")]
        STCM1,
        
        [System.Xml.Serialization.XmlEnumAttribute("ST-CM2")]
        STCM2,
        
        [System.Xml.Serialization.XmlEnumAttribute("ST-CM3")]
        STCM3,
        
        [System.Xml.Serialization.XmlEnumAttribute("STR Fixed")]
        STRFixed,
        
        STR13MAE,
        
        STR18M,
        
        STR22GE,
        
        STR22ME,
        
        STR22SE,
        
        [System.Xml.Serialization.XmlEnumAttribute("STR22SE OSN")]
        STR22SEOSN,
        
        STR23SE,
        
        [System.Xml.Serialization.XmlEnumAttribute("STR23SE OSN")]
        STR23SEOSN,
        
        STR23SV,
        
        STR25DE,
        
        STR28D,
        
        STR35GE,
        
        STR35ME,
        
        STR35SE,
        
        STR38S,
        
        STR43ME,
        
        STR45AE,
        
        STR45BE,
        
        STR53SV,
        
        STR53UE,
        
        STR55UE,
        
        STR58U,
        
        STR68U,
        
        STRAB,
        
        [System.Xml.Serialization.XmlEnumAttribute("TM Fixed")]
        TMFixed,
        
        [System.Xml.Serialization.XmlEnumAttribute("TM-D")]
        TMD,
        
        [System.Xml.Serialization.XmlEnumAttribute("TM-G")]
        TMG,
        
        Z,
    }
}
