// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>Low-voltage network feeder (a supply from the public network).</summary>
    public class LVNetworkFeeder : ElectricalComponent
    {
        public VoltageElectricalProperty Vr { get; } = new VoltageElectricalProperty("EC.SRC.ATT.Vr");
        /// <summary>Maximum three-phase short-circuit current, A.</summary>
        public DoubleElectricalProperty Ik3max { get; } = new DoubleElectricalProperty("EC.SRC.ATT.Ik3max", 25000);
        public DoubleElectricalProperty Ik1min { get; } = new DoubleElectricalProperty("EC.SRC.ATT.Ik1min");
        public DoubleElectricalProperty If { get; } = new DoubleElectricalProperty("EC.SRC.ATT.If");
        public DoubleElectricalProperty CosPhiShortCircuit { get; } = new DoubleElectricalProperty("EC.SRC.ATT.CosPhiShortCircuit", 0.3);
        public DoubleElectricalProperty VoltageDropPercentage { get; } = new DoubleElectricalProperty("EC.SRC.ATT.VoltageDropPercentage");
        public DoubleElectricalProperty Rb { get; } = new DoubleElectricalProperty("EC.SRC.ATT.Rb");
        public DoubleElectricalProperty Ra { get; } = new DoubleElectricalProperty("EC.SRC.ATT.Ra");
        public BooleanElectricalProperty IsEquipotentialBonding { get; } = new BooleanElectricalProperty("EC.SRC.ATT.IsEquipotentialBonding");
    }
}
