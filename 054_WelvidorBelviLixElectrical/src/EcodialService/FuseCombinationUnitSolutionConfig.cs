namespace Welvidor.BelviLix.Electrical.EcodialService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FuseCombinationUnitSolutionConfig", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.EAP.FunctionalBlockBuilder")]
    public class FuseCombinationUnitSolutionConfig : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FuseCarrierDesignationk__BackingFieldField;
        
        private string FuseCarrierPolarityk__BackingFieldField;
        
        private string FuseCarrierRangek__BackingFieldField;
        
        private string FuseSizek__BackingFieldField;
        
        private string FuseTypeOfk__BackingFieldField;
        
        private string GetFuseCombinationUnitValuesEnumk__BackingFieldField;
        
        private string HasFuseCarrierk__BackingFieldField;
        
        private string HasNeutralFusek__BackingFieldField;
        
        private int InputVoltagek__BackingFieldField;
        
        private string Languagek__BackingFieldField;
        
        private double NeutralRatingk__BackingFieldField;
        
        private double PhaseRatingk__BackingFieldField;
        
        private string RegulationAreak__BackingFieldField;
        
        private string Technologyk__BackingFieldField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<FuseCarrierDesignation>k__BackingField", IsRequired=true)]
        public string FuseCarrierDesignationk__BackingField {
            get {
                return this.FuseCarrierDesignationk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FuseCarrierDesignationk__BackingFieldField, value) != true)) {
                    this.FuseCarrierDesignationk__BackingFieldField = value;
                    this.RaisePropertyChanged("FuseCarrierDesignationk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<FuseCarrierPolarity>k__BackingField", IsRequired=true)]
        public string FuseCarrierPolarityk__BackingField {
            get {
                return this.FuseCarrierPolarityk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FuseCarrierPolarityk__BackingFieldField, value) != true)) {
                    this.FuseCarrierPolarityk__BackingFieldField = value;
                    this.RaisePropertyChanged("FuseCarrierPolarityk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<FuseCarrierRange>k__BackingField", IsRequired=true)]
        public string FuseCarrierRangek__BackingField {
            get {
                return this.FuseCarrierRangek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FuseCarrierRangek__BackingFieldField, value) != true)) {
                    this.FuseCarrierRangek__BackingFieldField = value;
                    this.RaisePropertyChanged("FuseCarrierRangek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<FuseSize>k__BackingField", IsRequired=true)]
        public string FuseSizek__BackingField {
            get {
                return this.FuseSizek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FuseSizek__BackingFieldField, value) != true)) {
                    this.FuseSizek__BackingFieldField = value;
                    this.RaisePropertyChanged("FuseSizek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<FuseTypeOf>k__BackingField", IsRequired=true)]
        public string FuseTypeOfk__BackingField {
            get {
                return this.FuseTypeOfk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FuseTypeOfk__BackingFieldField, value) != true)) {
                    this.FuseTypeOfk__BackingFieldField = value;
                    this.RaisePropertyChanged("FuseTypeOfk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<GetFuseCombinationUnitValuesEnum>k__BackingField", IsRequired=true)]
        public string GetFuseCombinationUnitValuesEnumk__BackingField {
            get {
                return this.GetFuseCombinationUnitValuesEnumk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.GetFuseCombinationUnitValuesEnumk__BackingFieldField, value) != true)) {
                    this.GetFuseCombinationUnitValuesEnumk__BackingFieldField = value;
                    this.RaisePropertyChanged("GetFuseCombinationUnitValuesEnumk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<HasFuseCarrier>k__BackingField", IsRequired=true)]
        public string HasFuseCarrierk__BackingField {
            get {
                return this.HasFuseCarrierk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.HasFuseCarrierk__BackingFieldField, value) != true)) {
                    this.HasFuseCarrierk__BackingFieldField = value;
                    this.RaisePropertyChanged("HasFuseCarrierk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<HasNeutralFuse>k__BackingField", IsRequired=true)]
        public string HasNeutralFusek__BackingField {
            get {
                return this.HasNeutralFusek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.HasNeutralFusek__BackingFieldField, value) != true)) {
                    this.HasNeutralFusek__BackingFieldField = value;
                    this.RaisePropertyChanged("HasNeutralFusek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<InputVoltage>k__BackingField", IsRequired=true)]
        public int InputVoltagek__BackingField {
            get {
                return this.InputVoltagek__BackingFieldField;
            }
            set {
                if ((this.InputVoltagek__BackingFieldField.Equals(value) != true)) {
                    this.InputVoltagek__BackingFieldField = value;
                    this.RaisePropertyChanged("InputVoltagek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Language>k__BackingField", IsRequired=true)]
        public string Languagek__BackingField {
            get {
                return this.Languagek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.Languagek__BackingFieldField, value) != true)) {
                    this.Languagek__BackingFieldField = value;
                    this.RaisePropertyChanged("Languagek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<NeutralRating>k__BackingField", IsRequired=true)]
        public double NeutralRatingk__BackingField {
            get {
                return this.NeutralRatingk__BackingFieldField;
            }
            set {
                if ((this.NeutralRatingk__BackingFieldField.Equals(value) != true)) {
                    this.NeutralRatingk__BackingFieldField = value;
                    this.RaisePropertyChanged("NeutralRatingk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<PhaseRating>k__BackingField", IsRequired=true)]
        public double PhaseRatingk__BackingField {
            get {
                return this.PhaseRatingk__BackingFieldField;
            }
            set {
                if ((this.PhaseRatingk__BackingFieldField.Equals(value) != true)) {
                    this.PhaseRatingk__BackingFieldField = value;
                    this.RaisePropertyChanged("PhaseRatingk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<RegulationArea>k__BackingField", IsRequired=true)]
        public string RegulationAreak__BackingField {
            get {
                return this.RegulationAreak__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.RegulationAreak__BackingFieldField, value) != true)) {
                    this.RegulationAreak__BackingFieldField = value;
                    this.RaisePropertyChanged("RegulationAreak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Technology>k__BackingField", IsRequired=true)]
        public string Technologyk__BackingField {
            get {
                return this.Technologyk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.Technologyk__BackingFieldField, value) != true)) {
                    this.Technologyk__BackingFieldField = value;
                    this.RaisePropertyChanged("Technologyk__BackingField");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
