// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    public class Busbar : ElectricalComponent
    {
        public DoubleElectricalProperty Ks { get; } = new DoubleElectricalProperty("EC.DC.ATT.Ks", 1);
        public StringElectricalProperty EquipotentialBoundingTypeOf { get; } = new StringElectricalProperty("EC.BUS.ATT.EquipotentialBoundingTypeOf");
    }
}
