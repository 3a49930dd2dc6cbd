namespace Welvidor.BelviLix.Electrical.EcodialService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SwitchSolutionConfig", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.EAP.FunctionalBlockBuild" +
        "er")]
    public class SwitchSolutionConfig : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string GetSwitchValuesEnumk__BackingFieldField;
        
        private string HasMotorMechanismk__BackingFieldField;
        
        private string HasRemoteOpeningk__BackingFieldField;
        
        private double Icmk__BackingFieldField;
        
        private int IcwBreakingTimek__BackingFieldField;
        
        private double Icwk__BackingFieldField;
        
        private int InputVoltagek__BackingFieldField;
        
        private string IsBreakingVisiblek__BackingFieldField;
        
        private string IsWithdrawablek__BackingFieldField;
        
        private string Languagek__BackingFieldField;
        
        private int Polesk__BackingFieldField;
        
        private string Rangek__BackingFieldField;
        
        private double Ratingk__BackingFieldField;
        
        private string RegulationAreak__BackingFieldField;
        
        private string SwitchDesignationk__BackingFieldField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<GetSwitchValuesEnum>k__BackingField", IsRequired=true)]
        public string GetSwitchValuesEnumk__BackingField {
            get {
                return this.GetSwitchValuesEnumk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.GetSwitchValuesEnumk__BackingFieldField, value) != true)) {
                    this.GetSwitchValuesEnumk__BackingFieldField = value;
                    this.RaisePropertyChanged("GetSwitchValuesEnumk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<HasMotorMechanism>k__BackingField", IsRequired=true)]
        public string HasMotorMechanismk__BackingField {
            get {
                return this.HasMotorMechanismk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.HasMotorMechanismk__BackingFieldField, value) != true)) {
                    this.HasMotorMechanismk__BackingFieldField = value;
                    this.RaisePropertyChanged("HasMotorMechanismk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<HasRemoteOpening>k__BackingField", IsRequired=true)]
        public string HasRemoteOpeningk__BackingField {
            get {
                return this.HasRemoteOpeningk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.HasRemoteOpeningk__BackingFieldField, value) != true)) {
                    this.HasRemoteOpeningk__BackingFieldField = value;
                    this.RaisePropertyChanged("HasRemoteOpeningk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Icm>k__BackingField", IsRequired=true)]
        public double Icmk__BackingField {
            get {
                return this.Icmk__BackingFieldField;
            }
            set {
                if ((this.Icmk__BackingFieldField.Equals(value) != true)) {
                    this.Icmk__BackingFieldField = value;
                    this.RaisePropertyChanged("Icmk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IcwBreakingTime>k__BackingField", IsRequired=true)]
        public int IcwBreakingTimek__BackingField {
            get {
                return this.IcwBreakingTimek__BackingFieldField;
            }
            set {
                if ((this.IcwBreakingTimek__BackingFieldField.Equals(value) != true)) {
                    this.IcwBreakingTimek__BackingFieldField = value;
                    this.RaisePropertyChanged("IcwBreakingTimek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Icw>k__BackingField", IsRequired=true)]
        public double Icwk__BackingField {
            get {
                return this.Icwk__BackingFieldField;
            }
            set {
                if ((this.Icwk__BackingFieldField.Equals(value) != true)) {
                    this.Icwk__BackingFieldField = value;
                    this.RaisePropertyChanged("Icwk__BackingField");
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IsBreakingVisible>k__BackingField", IsRequired=true)]
        public string IsBreakingVisiblek__BackingField {
            get {
                return this.IsBreakingVisiblek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.IsBreakingVisiblek__BackingFieldField, value) != true)) {
                    this.IsBreakingVisiblek__BackingFieldField = value;
                    this.RaisePropertyChanged("IsBreakingVisiblek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<IsWithdrawable>k__BackingField", IsRequired=true)]
        public string IsWithdrawablek__BackingField {
            get {
                return this.IsWithdrawablek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.IsWithdrawablek__BackingFieldField, value) != true)) {
                    this.IsWithdrawablek__BackingFieldField = value;
                    this.RaisePropertyChanged("IsWithdrawablek__BackingField");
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Poles>k__BackingField", IsRequired=true)]
        public int Polesk__BackingField {
            get {
                return this.Polesk__BackingFieldField;
            }
            set {
                if ((this.Polesk__BackingFieldField.Equals(value) != true)) {
                    this.Polesk__BackingFieldField = value;
                    this.RaisePropertyChanged("Polesk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Range>k__BackingField", IsRequired=true)]
        public string Rangek__BackingField {
            get {
                return this.Rangek__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.Rangek__BackingFieldField, value) != true)) {
                    this.Rangek__BackingFieldField = value;
                    this.RaisePropertyChanged("Rangek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<Rating>k__BackingField", IsRequired=true)]
        public double Ratingk__BackingField {
            get {
                return this.Ratingk__BackingFieldField;
            }
            set {
                if ((this.Ratingk__BackingFieldField.Equals(value) != true)) {
                    this.Ratingk__BackingFieldField = value;
                    this.RaisePropertyChanged("Ratingk__BackingField");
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<SwitchDesignation>k__BackingField", IsRequired=true)]
        public string SwitchDesignationk__BackingField {
            get {
                return this.SwitchDesignationk__BackingFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.SwitchDesignationk__BackingFieldField, value) != true)) {
                    this.SwitchDesignationk__BackingFieldField = value;
                    this.RaisePropertyChanged("SwitchDesignationk__BackingField");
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
