namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/electrical-distribution/exchange-format/commercial-" +
        "taxonomy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum BtsDesignation {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        KBA25,
        
        /// <remarks/>
        KBA40,
        
        /// <remarks/>
        KBB25,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KBB25 2x20A")]
        KBB252x20A,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KBB25 PEI")]
        KBB25PEI,
        
        /// <remarks/>
        KBB40,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KBB40 2x32A")]
        KBB402x32A,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KBB40 PEI")]
        KBB40PEI,
        
        /// <remarks/>
        KDP20,
        
        /// <remarks/>
        KGF14,
        
        /// <remarks/>
        KGF16,
        
        /// <remarks/>
        KGF24,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF24 1/2N")]
        KGF2412N,
        
        /// <remarks/>
        KGF26,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF26 1/2N")]
        KGF2612N,
        
        /// <remarks/>
        KGF34,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF34 1/2N")]
        KGF3412N,
        
        /// <remarks/>
        KGF36,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF36 1/2N")]
        KGF3612N,
        
        /// <remarks/>
        KGF44,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF44 1/2N")]
        KGF4412N,
        
        /// <remarks/>
        KGF46,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF46 1/2N")]
        KGF4612N,
        
        /// <remarks/>
        KGF54,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF54 1/2N")]
        KGF5412N,
        
        /// <remarks/>
        KGF56,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KGF56 1/2N")]
        KGF5612N,
        
        /// <remarks/>
        KHF14,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF14 PER")]
        KHF14PER,
        
        /// <remarks/>
        KHF16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF16 PER")]
        KHF16PER,
        
        /// <remarks/>
        KHF18,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF18 PER")]
        KHF18PER,
        
        /// <remarks/>
        KHF26,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF26 1/2N")]
        KHF2612N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF26 PER")]
        KHF26PER,
        
        /// <remarks/>
        KHF28,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF28 1/2N")]
        KHF2812N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF28 PER")]
        KHF28PER,
        
        /// <remarks/>
        KHF36,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF36 1/2N")]
        KHF3612N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF36 PER")]
        KHF36PER,
        
        /// <remarks/>
        KHF38,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF38 1/2N")]
        KHF3812N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF38 PER")]
        KHF38PER,
        
        /// <remarks/>
        KHF46,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF46 1/2N")]
        KHF4612N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF46 PER")]
        KHF46PER,
        
        /// <remarks/>
        KHF48,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF48 1/2N")]
        KHF4812N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KHF48 PER")]
        KHF48PER,
        
        /// <remarks/>
        KNA04,
        
        /// <remarks/>
        KNA06,
        
        /// <remarks/>
        KNA10,
        
        /// <remarks/>
        KNA100,
        
        /// <remarks/>
        KNA160,
        
        /// <remarks/>
        KNA40,
        
        /// <remarks/>
        KNA63,
        
        /// <remarks/>
        KNT04,
        
        /// <remarks/>
        KNT06,
        
        /// <remarks/>
        KNT10,
        
        /// <remarks/>
        KNT100,
        
        /// <remarks/>
        KNT40,
        
        /// <remarks/>
        KNT63,
        
        /// <remarks/>
        KSA10,
        
        /// <remarks/>
        KSA100,
        
        /// <remarks/>
        KSA1000,
        
        /// <remarks/>
        KSA16,
        
        /// <remarks/>
        KSA160,
        
        /// <remarks/>
        KSA25,
        
        /// <remarks/>
        KSA250,
        
        /// <remarks/>
        KSA40,
        
        /// <remarks/>
        KSA400,
        
        /// <remarks/>
        KSA50,
        
        /// <remarks/>
        KSA500,
        
        /// <remarks/>
        KSA63,
        
        /// <remarks/>
        KSA630,
        
        /// <remarks/>
        KSA80,
        
        /// <remarks/>
        KSA800,
        
        /// <remarks/>
        KTA0800,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA0800 PER")]
        KTA0800PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA0800 PER + ICC")]
        KTA0800PERICC,
        
        /// <remarks/>
        KTA10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA10 PER")]
        KTA10PER,
        
        /// <remarks/>
        KTA1000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1000 PER")]
        KTA1000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1000 PER + ICC")]
        KTA1000PERICC,
        
        /// <remarks/>
        KTA12,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA12 PER")]
        KTA12PER,
        
        /// <remarks/>
        KTA1250,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1250 PER")]
        KTA1250PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1250 PER + ICC")]
        KTA1250PERICC,
        
        /// <remarks/>
        KTA16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA16 PER")]
        KTA16PER,
        
        /// <remarks/>
        KTA1600,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1600 PER")]
        KTA1600PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA1600 PER + ICC")]
        KTA1600PERICC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA20 ICC")]
        KTA20ICC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA20 PER")]
        KTA20PER,
        
        /// <remarks/>
        KTA2000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA2000 PER")]
        KTA2000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA2000 PER + ICC")]
        KTA2000PERICC,
        
        /// <remarks/>
        KTA25,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA25 PER")]
        KTA25PER,
        
        /// <remarks/>
        KTA2500,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA2500 ICC")]
        KTA2500ICC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA2500 PER")]
        KTA2500PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA2500 PER + ICC")]
        KTA2500PERICC,
        
        /// <remarks/>
        KTA30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA30 PER")]
        KTA30PER,
        
        /// <remarks/>
        KTA3200,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA3200 ICC")]
        KTA3200ICC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA3200 PER")]
        KTA3200PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA3200 PER + ICC")]
        KTA3200PERICC,
        
        /// <remarks/>
        KTA40,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA40 PER")]
        KTA40PER,
        
        /// <remarks/>
        KTA4000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA4000 PER")]
        KTA4000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTA4000 PER + ICC")]
        KTA4000PERICC,
        
        /// <remarks/>
        KTC10,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC10 PER")]
        KTC10PER,
        
        /// <remarks/>
        KTC1000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1000 PER")]
        KTC1000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1000 PER + ICC")]
        KTC1000PERICC,
        
        /// <remarks/>
        KTC13,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC13 PER")]
        KTC13PER,
        
        /// <remarks/>
        KTC1350,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1350 PER")]
        KTC1350PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1350 PER + ICC")]
        KTC1350PERICC,
        
        /// <remarks/>
        KTC16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC16 PER")]
        KTC16PER,
        
        /// <remarks/>
        KTC1600,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1600 PER")]
        KTC1600PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC1600 PER + ICC")]
        KTC1600PERICC,
        
        /// <remarks/>
        KTC20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC20 PER")]
        KTC20PER,
        
        /// <remarks/>
        KTC2000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC2000 PER")]
        KTC2000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC2000 PER + ICC")]
        KTC2000PERICC,
        
        /// <remarks/>
        KTC25,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC25 PER")]
        KTC25PER,
        
        /// <remarks/>
        KTC2500,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC2500 PER")]
        KTC2500PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC2500 PER + ICC")]
        KTC2500PERICC,
        
        /// <remarks/>
        KTC30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC30 PER")]
        KTC30PER,
        
        /// <remarks/>
        KTC3200,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC3200 PER")]
        KTC3200PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC3200 PER + ICC")]
        KTC3200PERICC,
        
        /// <remarks/>
        KTC40,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC40 PER")]
        KTC40PER,
        
        /// <remarks/>
        KTC4000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC4000 PER")]
        KTC4000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC4000 PER + ICC")]
        KTC4000PERICC,
        
        /// <remarks/>
        KTC50,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC50 PER")]
        KTC50PER,
        
        /// <remarks/>
        KTC5000,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC5000 PER")]
        KTC5000PER,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KTC5000 PER + ICC")]
        KTC5000PERICC,
        
        /// <remarks/>
        KVA20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA20 PER")]
        KVA20PER,
        
        /// <remarks/>
        KVA31,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA31 PER")]
        KVA31PER,
        
        /// <remarks/>
        KVA40,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA40 PER")]
        KVA40PER,
        
        /// <remarks/>
        KVA50,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA50 PER")]
        KVA50PER,
        
        /// <remarks/>
        KVA63,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA63 PER")]
        KVA63PER,
        
        /// <remarks/>
        KVA80,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVA80 PER")]
        KVA80PER,
        
        /// <remarks/>
        KVC20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVC20 PER")]
        KVC20PER,
        
        /// <remarks/>
        KVC31,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVC31 PER")]
        KVC31PER,
        
        /// <remarks/>
        KVC40,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVC40 PER")]
        KVC40PER,
        
        /// <remarks/>
        KVC63,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVC63 PER")]
        KVC63PER,
        
        /// <remarks/>
        KVC80,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("KVC80 PER")]
        KVC80PER,
    }
}
