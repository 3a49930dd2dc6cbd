// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A component whose listed properties are kept in step with the network's settings.</summary>
    public interface ISynchronizedElectricalComponent
    {
        System.Collections.Generic.Dictionary<string, ElectricalProperty> SynchronizedElectricalProperties { get; }
    }
}
