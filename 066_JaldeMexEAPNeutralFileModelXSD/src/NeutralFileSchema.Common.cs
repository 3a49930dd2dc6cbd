namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ElectricalFunction_SourceType {
        
        Generator,
        
        UninterruptedPowerSupply,
        
        [System.Xml.Serialization.XmlEnumAttribute("MV source")]
        MVsource,
        
        [System.Xml.Serialization.XmlEnumAttribute("LV source")]
        LVsource,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ElectricalFunction_DistributionType {
        
        Wire,
        
        Busbar,
        
        CombBusbar,
        
        TerminalGroup,
        
        DistributionBusbarTrunkingSystem,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ElectricalFunction_ReceiverType {
        
        Lighting,
        
        Socket,
        
        Passive,
        
        Motor,
        
        LightingBusbarTrunkingSystem,
        
        SocketBusbarTrunkingSystem,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ElectricalFunction_TransmissionType {
        
        Cable,
        
        TransmissionBusbarTrunkingSystem,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ElectricalFunction_ConverterType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Transformer MV/LV")]
        TransformerMVLV,
        
        [System.Xml.Serialization.XmlEnumAttribute("Transformer LV/LV")]
        TransformerLVLV,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ConductorType {
        
        SingleConductor,
        
        MultiConductor,
        
        Isolated,
        
        Unknown,
        
        SeparatedPE,
        
        IncludedPE,
        
        MultiConductorAndSingleConductorForPE,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ConductorCore_Elec {
        
        Copper,
        
        Aluminium,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum ContactComposition {
        
        NormallyOpen,
        
        NormallyClose,
        
        OpenClose,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.example/electrical-distribution/exchange-format/electrical-" +
        "taxonomy")]
    public enum CurrentTransformerAccuracyClass {
        
        [System.Xml.Serialization.XmlEnumAttribute("Class 0.5")]
        Class05,
        
        [System.Xml.Serialization.XmlEnumAttribute("Class 1")]
        Class1,
        
        [System.Xml.Serialization.XmlEnumAttribute("Class 3")]
        Class3,
    }
}
