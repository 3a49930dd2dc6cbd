namespace Welvidor.BelviLix.Electrical.EcodialService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscriminationStates", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.EAP.FunctionalBlockBuilder")]
    public enum DiscriminationStates : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Full = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Partial = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 2,
    }
}
