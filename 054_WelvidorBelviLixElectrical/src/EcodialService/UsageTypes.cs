namespace Welvidor.BelviLix.Electrical.EcodialService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsageTypes", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.CustomerSoftware" +
        ".SRP.CurveAccessor")]
    public enum UsageTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Domestic = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Industrial = 1,
    }
}
