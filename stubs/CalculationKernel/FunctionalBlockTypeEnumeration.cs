// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology
{
    using System;
    using System.Collections.Generic;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using ComponentType = JaldeMex.EAP.FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration;

    /// <summary>
    /// The functional block types this stand-in builds. Values match the designer's block types; the
    /// name lists the block's equipment from upstream to downstream.
    /// </summary>
    public enum FunctionalBlockTypeEnumeration
    {
        UnknownBlockType = 0,
        CBCablePassiveLoadBlockType = 1,
        BusbarDistributionBlockType = 3,
        MTSourceCBMvlvTransformerCableCBSourceBlockType = 5,
        CBCableLightingLoadBlockType = 12,
        CableSocketLoadBlockType = 23,
        CBCableSocketLoadBlockType = 25,
        BTSourceCableCBSourceBlockType = 33,
        CBCableInterconnexionBlockType = 34,
        FuseCablePassiveLoadBlockType = 101,
        CBCableMotorLoadBlockType = 153,
        CBCableCapacitorBlockType = 161,
    }
}
