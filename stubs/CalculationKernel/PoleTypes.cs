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
    public enum PoleTypes
    {
        [EnumMember] Poles_1P1d = 0,
        [EnumMember] Poles_2P1d = 1,
        [EnumMember] Poles_2P2d = 2,
        [EnumMember] Poles_3P3d = 3,
        [EnumMember] Poles_4P3d = 4,
        [EnumMember] Poles_4P3dNr = 5,
        [EnumMember] Poles_4P3dNs = 6,
        [EnumMember] Poles_4P4d = 7,
    }
}
