namespace Welvidor.BelviLix.Electrical.EcodialService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscriminationResult", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.EAP.FunctionalBlockBuilder")]
    public class DiscriminationResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Welvidor.BelviLix.Electrical.EcodialService.DiscriminationStates DiscriminationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ILimitField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Welvidor.BelviLix.Electrical.EcodialService.DiscriminationStates Discrimination {
            get {
                return this.DiscriminationField;
            }
            set {
                if ((this.DiscriminationField.Equals(value) != true)) {
                    this.DiscriminationField = value;
                    this.RaisePropertyChanged("Discrimination");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ILimit {
            get {
                return this.ILimitField;
            }
            set {
                if ((this.ILimitField.Equals(value) != true)) {
                    this.ILimitField = value;
                    this.RaisePropertyChanged("ILimit");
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
