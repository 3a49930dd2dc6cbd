namespace Welvidor.BelviLix.Electrical.EcodialService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PoleTypes", Namespace="http://schemas.datacontract.org/2004/07/JaldeMex.CustomerSoftware" +
        ".SRP.CurveAccessor")]
    public enum PoleTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_1P1d = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_2P1d = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_2P2d = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_3P3d = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_4P3d = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_4P3dNr = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_4P3dNs = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Poles_4P4d = 7,
    }
}
