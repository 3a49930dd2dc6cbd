namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/electrical-distribution/exchange-format/commercial-" +
        "taxonomy")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum CableConstitution {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item1P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE")]
        Item1P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item1P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item1P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item1P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE")]
        Item1P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE")]
        Item1P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item1P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item1P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1P_TrueN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item1P_TrueN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item2P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE")]
        Item2P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item2P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item2P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item2P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE")]
        Item2P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE")]
        Item2P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item2P_FalseN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueeSepPE")]
        Item2P_FalseN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueeSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2P_FalseN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item2P_FalseN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE")]
        Item3P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item3P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item3P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item3P_FalseN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item3P_FalseN_FalsePE_TruePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE")]
        Item3P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_FalsePE_TruePEN_TrueNr_FalseMulti_FalseInsulated_FalseSepPE")]
        Item3P_FalseN_FalsePE_TruePEN_TrueNr_FalseMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE")]
        Item3P_FalseN_FalsePE_TruePEN_FalseNr_FalseMulti_TrueInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_FalseN_FalsePE_TruePEN_TrueNr_FalseMulti_TrueInsulated_FalseSepPE")]
        Item3P_FalseN_FalsePE_TruePEN_TrueNr_FalseMulti_TrueInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_TrueNr_FalseMulti_TrueInsulated_FalseSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_TrueNr_FalseMulti_TrueInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_TrueNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_TrueNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE")]
        Item3P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE")]
        Item3P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_FalsePE_FalsePEN_TrueNr_FalseMulti_FalseInsulated_TrueSepPE")]
        Item3P_TrueN_FalsePE_FalsePEN_TrueNr_FalseMulti_FalseInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE")]
        Item3P_TrueN_FalsePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item3P_TrueN_FalsePE_FalsePEN_FalseNr_FalseMulti_TrueInsulated_TrueSepPE,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3P_TrueN_FalsePE_FalsePEN_TrueNr_FalseMulti_TrueInsulated_TrueSepPE")]
        Item3P_TrueN_FalsePE_FalsePEN_TrueNr_FalseMulti_TrueInsulated_TrueSepPE,
        Unknown,
    }
}
