// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment
{
    using System;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation;

    /// <summary>A busbar trunking run: a cable with its own application, supply point and feeders.</summary>
    public class Bts : Cable
    {
        public DoubleElectricalProperty Ks { get; } = new DoubleElectricalProperty("EC.DC.ATT.Ks", 1);
        public StringElectricalProperty ApplicationTypeOf { get; } = new StringElectricalProperty("EC.BTS.ATT.ApplicationTypeOf", "Distribution", Enum.GetNames(typeof(ElectricalResources.BtsApplicationTypeOf)));
        public StringElectricalProperty PowerSupplyLocation { get; } = new StringElectricalProperty("EC.BTS.ATT.PowerSupplyLocation");
        public StringElectricalProperty FeedersDistribution { get; } = new StringElectricalProperty("EC.BTS.ATT.FeedersDistribution");
        public DoubleElectricalProperty AmbientTemperatureAir { get; } = new DoubleElectricalProperty("EC.BTS.ATT.AmbientTemperatureAir", 35);
        public StringElectricalProperty RequestedIP { get; } = new StringElectricalProperty("EC.BTS.ATT.RequestedIP");
        /// <summary>The short-circuit current the run must withstand, kA (0: none asked).</summary>
        public DoubleElectricalProperty RequestedIk { get; } = new DoubleElectricalProperty("EC.BTS.ATT.RequestedIk");
        public BooleanElectricalProperty CoordinationWithCircuitBreaker { get; } = new BooleanElectricalProperty("EC.BTS.ATT.CoordinationWithCircuitBreaker");
    }
}
