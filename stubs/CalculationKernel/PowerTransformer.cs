// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    public class PowerTransformer : LVNetworkFeeder
    {
        public DoubleElectricalProperty Sr { get; } = new DoubleElectricalProperty("EC.TR2.ATT.Sr", 630);
        public StringElectricalProperty ConnectionInput { get; } = new StringElectricalProperty("EC.TR2.ATT.ConnectionInput", "D", "D", "Y");
        public StringElectricalProperty ConnectionOutput { get; } = new StringElectricalProperty("EC.TR2.ATT.ConnectionOutput", "yn", "yn", "y");
    }
}
