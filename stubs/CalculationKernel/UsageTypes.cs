// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.SRP.CurveAccessor
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Serialization;
    using JaldeMex.CustomerSoftware.Kernel;
    using JaldeMex.EAP.FunctionalBlockBuilder;

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/JaldeMex.CustomerSoftware.SRP.CurveAccessor")]
    public enum UsageTypes
    {
        [EnumMember] Domestic = 0,
        [EnumMember] Industrial = 1,
    }
}
