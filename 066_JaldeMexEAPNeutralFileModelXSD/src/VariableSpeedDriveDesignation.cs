namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format/commercial-tax" +
        "onomy")]
    public enum VariableSpeedDriveDesignation {
        
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        ATV21HD18M3X,
        
        ATV21HD22M3X,
        
        ATV21HD30M3X,
        
        ATV21HD30N4_,
        
        ATV21HD45N4,
        
        ATV21HD55N4,
        
        ATV21HD75N4,
        
        ATV21WD30N4_,
        
        ATV21WD55N4,
        
        ATV21WD75N4,
        
        ATV312HD11N4,
        
        ATV312HD15N4,
        
        ATV312HU11M2,
        
        ATV312HU55M3,
        
        ATV312HU75M3,
        
        ATV31HD15S6X,
        
        ATV61HC11N4,
        
        ATV61HC31N4_,
        
        ATV61HC40N4_,
        
        ATV61HC50N4_,
        
        ATV61HC63N4_,
        
        ATV61HD11M3X_,
        
        ATV61HD11N4_,
        
        ATV61HD15M3X_,
        
        ATV61HD15N4_,
        
        ATV61HD18M3X_,
        
        ATV61HD18N4_,
        
        ATV61HD22M3X,
        
        ATV61HD22N4_,
        
        ATV61HD30M3X,
        
        ATV61HD30N4_,
        
        ATV61HD37M3X,
        
        ATV61HD37N4_,
        
        ATV61HD45M3X,
        
        ATV61HD45N4,
        
        ATV61HD55M3X,
        
        ATV61HD55N4,
        
        ATV61HD75N4,
        
        ATV61HD90N4,
        
        ATV61HU55M3_,
        
        ATV61HU75M3_,
        
        ATV61WD18N4_,
        
        ATV61WD22N4_,
        
        ATV61WD30N4_,
        
        ATV61WD37N4_,
        
        ATV61WD45N4_,
        
        ATV61WD55N4,
        
        ATV61WD75N4,
        
        ATV61WD90N4,
        
        ATV68_C53N4,
        
        ATV68_C63N4,
        
        ATV71_C40N4_,
        
        ATV71_C50N4_,
        
        ATV71_D11N4_,
        
        ATV71_D15N4_,
        
        ATV71_U55N4_,
        
        ATV71_U75N4_,
        
        ATV71HC11N4,
        
        ATV71HC31N4_,
        
        ATV71HC40N4_,
        
        ATV71HC50N4_,
        
        ATV71HD11M3X_,
        
        ATV71HD15M3X_,
        
        ATV71HD18M3X_,
        
        ATV71HD22M3X,
        
        ATV71HD30M3X,
        
        ATV71HD30N4_,
        
        ATV71HD37M3X,
        
        ATV71HD37N4_,
        
        ATV71HD45M3X,
        
        ATV71HD45N4,
        
        ATV71HD55M3X,
        
        ATV71HD55N4,
        
        ATV71HD75N4,
        
        ATV71HD90N4,
        
        ATV71HU55M3_,
        
        ATV71HU75M3_,
        
        ATV71WD30N4_,
        
        ATV71WD37N4_,
        
        ATV71WD45N4,
        
        ATV71WD55N4,
        
        ATV71WD75N4,
        
        ATV78_C11Y,
        
        ATV78_C13Y,
        
        ATV78_C16Y,
        
        ATV78_D11Y,
        
        ATV78_D15Y,
        
        ATV78_D18Y,
        
        ATV78_D22Y,
        
        ATV78_D30Y,
        
        ATV78_D37Y,
        
        ATV78_D45Y,
        
        ATV78_D55Y,
        
        ATV78_D75Y,
        
        ATV78_D90Y,
        
        ATV78_U22Y,
        
        ATV78_U30Y,
        
        ATV78_U40Y,
        
        ATV78_U55Y,
        
        ATV78_U75Y,
        
        ATV780C56Y,
        
        ATV780C63Y,
        
        ATV780C71Y,
        
        ATV780C80Y,
        
        ATV780C90Y,
        
        ATV780M10Y,
        
        ATV780M13Y,
    }
}
