// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalTopology
{
    using System;
    using System.Collections.Generic;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.Events;
    using ComponentType = JaldeMex.EAP.FunctionalBlockBuilder.ElectricalNetworkComponentTypeEnumeration;

    /// <summary>A component placed in the network, wrapping its equipment.</summary>
    public class ElectricalNetworkComponent : NetworkItem
    {
        public ElectricalNetworkComponent(ElectricalComponent component, ComponentType type)
        {
            ElectricalComponent = component;
            ElectricalNetworkComponentType = type;
        }
        public ElectricalComponent ElectricalComponent { get; }
        public ComponentType ElectricalNetworkComponentType { get; }
        public FunctionalBlock Block { get; internal set; }
        public Solution CurrentSolution { get; set; }
        public SizingResult SizingResult { get; } = new SizingResult();
        /// <summary>Set by a manual choice: sizing keeps CurrentSolution.</summary>
        public bool IsSolutionLocked { get; set; }
        public bool HasNoProtection { get; private set; }
        public bool IsDirectLink { get; private set; }
        public void NoProtectionComponentPropertySet() { HasNoProtection = true; }
        public void DirectLinkComponentPropertySet() { IsDirectLink = true; }
    }
}
